using System.Drawing;
using DRAMEVAN.Reporting.Client.Desk.Properties;

namespace DRAMEVAN.Reporting.Client.Desk.Misc
{
    /// <summary>
    /// Доступ к ресурсам программы по имени.
    /// </summary>
    internal static class ResourceHelper
    {
        /// <summary>
        /// Рисунок из ресурсов программы (Properties.Resources) по имени ресурса; значок преобразуется в
        /// рисунок. null - ресурса с таким именем нет.
        /// </summary>
        internal static Image GetResourceImage(string name)
        {
            object value = Resources.ResourceManager.GetObject(name, Resources.Culture);
            var icon = value as Icon;
            return icon != null ? icon.ToBitmap() : value as Image;
        }
    }
}
