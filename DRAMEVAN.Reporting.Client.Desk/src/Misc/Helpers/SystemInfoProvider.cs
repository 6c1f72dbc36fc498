using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Windows.Forms;

namespace DRAMEVAN.Reporting.Client.Desk.Misc.Helpers
{
    /// <summary>
    /// Сведения о системе пользователя, передаваемые серверу при входе (параметр UserSystemStats).
    /// </summary>
    internal class SystemInfoProvider
    {
        /// <summary>
        /// Пары "имя=значение": версия ОС, разрядность, число процессоров, версия среды .NET, разрешение
        /// основного экрана, язык интерфейса и версия программы.
        /// </summary>
        internal List<KeyValuePair<string, string>> GetValues()
        {
            var result = new List<KeyValuePair<string, string>>();
            _Add(result, "OS", () => Environment.OSVersion.VersionString);
            _Add(result, "OS64", () => Environment.Is64BitOperatingSystem ? "1" : "0");
            _Add(result, "CPU", () => Environment.ProcessorCount.ToString(CultureInfo.InvariantCulture));
            _Add(result, "CLR", () => Environment.Version.ToString());
            _Add(result, "Screen", () =>
            {
                var bounds = Screen.PrimaryScreen.Bounds;
                return bounds.Width.ToString(CultureInfo.InvariantCulture) + "x" + bounds.Height.ToString(CultureInfo.InvariantCulture);
            });
            _Add(result, "Culture", () => CultureInfo.CurrentUICulture.Name);
            _Add(result, "AppVersion", () => (Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).GetName().Version.ToString());
            return result;
        }

        /// <summary>
        /// Сведения одной строкой: пары "имя=значение" через delimiter; сам разделитель из значений
        /// убирается.
        /// </summary>
        internal string GetDelimitedString(char delimiter)
        {
            var parts = new List<string>();
            foreach (var pair in GetValues())
                parts.Add(pair.Key + "=" + pair.Value.Replace(delimiter, ' '));
            return string.Join(delimiter.ToString(), parts);
        }

        private static void _Add(List<KeyValuePair<string, string>> list, string name, Func<string> value)
        {
            // A value that cannot be read on this system is sent empty rather than failing the login.
            string text;
            try
            {
                text = value() ?? string.Empty;
            }
            catch (Exception)
            {
                text = string.Empty;
            }
            list.Add(new KeyValuePair<string, string>(name, text));
        }
    }
}
