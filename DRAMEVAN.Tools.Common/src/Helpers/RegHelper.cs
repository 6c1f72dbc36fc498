using System;
using System.Globalization;
using Microsoft.Win32;

namespace DRAMEVAN.Tools.Common.Helpers
{
    /// <summary>
    /// Reads and writes settings values in the registry. bool and int are kept as DWORD, string
    /// and Version as text, int[] as a multi-string of numbers.
    /// </summary>
    public static class RegHelper
    {
        /// <summary>
        /// A missing key or value, or a value of another kind than asked, gives defaultValue.
        /// </summary>
        public static T GetRegValue<T>(RegistryKey key, string name, T defaultValue)
        {
            object value = key?.GetValue(name);
            if (value == null)
                return defaultValue;

            if (typeof(T) == typeof(bool))
                return value is int ? (T)(object)((int)value != 0) : defaultValue;

            if (typeof(T) == typeof(Version))
            {
                Version version;
                return value is string && Version.TryParse((string)value, out version) ? (T)(object)version : defaultValue;
            }

            if (typeof(T) == typeof(int[]))
            {
                var parts = value as string[];
                if (parts == null)
                    return defaultValue;
                var result = new int[parts.Length];
                for (int i = 0; i < parts.Length; i++)
                {
                    if (!int.TryParse(parts[i], NumberStyles.Integer, CultureInfo.InvariantCulture, out result[i]))
                        return defaultValue;
                }
                return (T)(object)result;
            }

            return value is T ? (T)value : defaultValue;
        }

        /// <summary>
        /// A null value removes the entry, so a later read gives its default.
        /// </summary>
        public static void SetRegValue<T>(RegistryKey key, string name, T value)
        {
            object obj = value;
            if (obj == null)
                key.DeleteValue(name, false);
            else if (obj is bool)
                key.SetValue(name, (bool)obj ? 1 : 0, RegistryValueKind.DWord);
            else if (obj is Version)
                key.SetValue(name, obj.ToString(), RegistryValueKind.String);
            else if (obj is int[])
                key.SetValue(name, Array.ConvertAll((int[])obj, i => i.ToString(CultureInfo.InvariantCulture)), RegistryValueKind.MultiString);
            else
                key.SetValue(name, obj);
        }
    }
}
