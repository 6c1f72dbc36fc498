using System.Drawing;

namespace DRAMEVAN.Reporting.Client.Desk.Misc.Helpers
{
    /// <summary>
    /// Значок заданного размера в виде изображения (для списков, где значки показываются картинками).
    /// </summary>
    internal static class IconExtensions
    {
        /// <summary>
        /// Изображение значка: берется его вариант, ближайший к размеру width x height.
        /// </summary>
        internal static Bitmap ToBitmap(this Icon icon, int width, int height)
        {
            using (var sized = new Icon(icon, width, height))
                return sized.ToBitmap();
        }
    }
}
