using System;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Globalization;

namespace DRAMEVAN.Tools.Common.Helpers
{
    /// <summary>
    /// Error robust conversion. No Exceptions thrown.
    /// 
    /// Convert class:
    /// http://msdn.microsoft.com/en-us/library/system.convert.aspx
    /// </summary>
    public static class SafeConvert
    {
        /// <summary>
        /// умолчательное форматирование и parse для данных мат.операций
        /// </summary>
        /// <returns></returns>
        public static int ToInt32(object value)
        {
            return ToInt32(value, 0);
        }

        /// <summary>
        /// with default return value
        /// </summary>
        public static int ToInt32(object value, int defaultValue)
        {
            // Null and DBNull give the default without attempting a conversion.
            if ((value != null) && (!value.Equals(DBNull.Value)))
            {
                try
                {
                    // The first attempt uses the current culture. On failure the invalid-culture
                    // retry follows, and any further error, including overflow, gives
                    // defaultValue.
                    return Convert.ToInt32(value);
                }
                catch
                {
                    try {
                        return Convert.ToInt32(value, CultureInfo.InvariantCulture); 
                    }
                    catch {
                        return defaultValue; 
                    }
                }
            }
            return defaultValue;
        }

        /// <summary>
        ///  умолчательное форматирование и parse для данных мат.операций
        /// </summary>
        public static long ToInt64(object value)
        {
            return ToInt64(value, 0);
        }

        /// <summary>
        /// with default return value
        /// </summary>
        public static long ToInt64(object value, long defaultValue)
        {
            if ((value != null) && (!value.Equals(DBNull.Value)))
            {
                try
                {
                    return Convert.ToInt64(value);
                }
                catch
                {
                    try {
                        return Convert.ToInt64(value, CultureInfo.InvariantCulture);
                    }
                    catch {
                        return defaultValue; 
                    }
                }
            }
            return defaultValue;
        }

        /// <summary>
        /// умолчательное форматирование и parse для данных мат.операций
        /// </summary>
        public static decimal ToDecimal(object value)
        {
            return ToDecimal(value, 0);
        }

        /// <summary>
        /// with default return value
        /// </summary>
        public static decimal ToDecimal(object value, decimal defaultValue)
        {
            if ((value == null) || (value.Equals(DBNull.Value)))
            {
                return defaultValue;
            }
            try
            {
                // Under ru-RU, "1,5" parses here. "1.5" fails here and is then read as 1.5 by the
                // invariant retry.
                return Convert.ToDecimal(value);
            }
            catch
            {
                try { 
                    return Convert.ToDecimal(value, CultureInfo.InvariantCulture); 
                }
                catch {
                    return defaultValue;
                }
            }
        }

        /// <summary>
        ///  умолчательное форматирование и parse для данных мат.операций
        /// </summary>
        public static double ToDouble(object value)
        {
            return ToDouble(value, 0);
        }

        /// <summary>
        /// with default return value
        /// </summary>
        public static double ToDouble(object value, double defaultValue)
        {
            if ((value != null) && (!value.Equals(DBNull.Value)))
            {
                try
                {
                    return Convert.ToDouble(value);
                }
                catch
                {
                    try {
                        return Convert.ToDouble(value, CultureInfo.InvariantCulture); 
                    }
                    catch
                    {
                        return defaultValue;
                    }
                }
            }
            return defaultValue;
        }

        /// <summary>
        /// умолчательное форматирование и parse для данных мат.операций
        /// </summary>
        public static float ToSingle(object value)
        {
            return ToSingle(value, 0);
        }

        /// <summary>
        /// with default return value
        /// </summary>
        public static float ToSingle(object value, float defaultValue)
        {
            if ((value != null) && (!value.Equals(DBNull.Value)))
            {
                try
                {
                    return Convert.ToSingle(value);
                }
                catch
                {
                    try
                    {
                        return Convert.ToSingle(value, CultureInfo.InvariantCulture);    
                    }
                    catch
                    {
                        return defaultValue;    
                    }
                }
            }
            return defaultValue;
        }

        /// <summary>
        /// умолчательное форматирование и parse для данных мат.операций
        /// </summary>
        public static DateTime ToDateTime(object value)
        {
            return ToDateTime(value, DateTime.MinValue);
        }

        /// <summary>
        /// with default return value
        /// </summary>
        public static DateTime ToDateTime(object value, DateTime defaultValue)
        {
            if ((value != null) && (!value.Equals(DBNull.Value)))
            {
                try
                {
                    // Current-culture parsing is tried first and invariant parsing second. A
                    // string valid in both is read the current-culture way.
                    return Convert.ToDateTime(value);
                }
                catch
                {
                    try { return Convert.ToDateTime(value, CultureInfo.InvariantCulture); }
                    catch { return defaultValue; }
                }
            }
            return defaultValue;
        }

        /// <summary>
        /// Для иностранных дат (в xml) - просто формат строки задан в параметре
        /// </summary>
        /// <returns></returns>
        public static DateTime ToDateTimeFormat(object value, string format)
        {
            return ToDateTimeFormat(value, format, DateTime.MinValue);
        }

        /// <summary>
        /// Для иностранных дат (в xml) - просто формат строки задан в параметре
        /// with default return value
        /// </summary>
        public static DateTime ToDateTimeFormat(object value, string format, DateTime defaultValue)
        {
            // The value is turned into text first, so non-string values are matched against the
            // format as their ToString output. Whitespace-only text gives the default.
            var str = ToString(value);
            if (Utils.IsEmpty(str))
                return defaultValue;

            try
            {
                var clt = CultureInfo.InvariantCulture; // игнорируем региональные настройки
                // The text must match the format exactly, and the invariant culture keeps the
                // result independent of regional settings.
                return DateTime.ParseExact(str, format, clt);
            }
            catch
            {
                return defaultValue; 
            }
        }

        /// <summary>
        /// умолчательное форматирование и parse для введенных данных
        /// </summary>
        public static string ToString(object value)
        {
            return ToString(value, "");
        }

        /// <summary>
        /// with default return value
        /// </summary>
        public static string ToString(object value, string defaultValue)
        {
            if ((value == null) || (value.Equals(DBNull.Value)))
            {
                return defaultValue;
            }
            try
            {
                // Numbers and dates are formatted with the current culture.
                return value.ToString();
            }
            catch
            {
                return defaultValue;
            }
        }

		/// <summary>
        /// умолчательное форматирование и parse для введенных данных
        /// </summary>
		public static byte[] ToByteArray(object value)
		{
            if ((value == null) || (value.Equals(DBNull.Value)))
            {
				return null;
			}
			try
			{
				// Only a value that is already byte[] is returned; anything else gives null
				// instead of a conversion.
				return (byte[])value;
			}
			catch
			{
				return null;
			}
		}

        /// <summary>
        /// умолчательное форматирование и parse для введенных данных
        /// </summary>
        public static bool ToBoolean(object value, bool defaultValue)
        {
            if ((value == null) || (value.Equals(DBNull.Value)))
            {
				return defaultValue;
			}
			try
			{
                // Strings must be "True" or "False", case-insensitive. Numeric values count as
                // true when non-zero.
                return Convert.ToBoolean(value);
			}
			catch
			{
			    try { return Convert.ToBoolean(value, CultureInfo.InvariantCulture); }
                catch { return defaultValue; }
			}
		}

        ///<summary>
        /// умолчательное форматирование и parse для введенных данных
        ///</summary>
        public static bool ToBoolean(object value)
        {
            return ToBoolean(value, false);
        }

        /// <summary>
        /// умолчательное форматирование и parse для введенных данных
        /// </summary>
        public static T ToObject<T>(object value)
        {
            return ToObject(value, default(T));
        }

        /// <summary>
        /// with default return value
        /// </summary>
        public static T ToObject<T>(object value, T defaultValue)
        {
            // The "is T" check requires the exact runtime type, so a boxed int with T long gives
            // defaultValue.
            return ((value != null) && (!value.Equals(DBNull.Value)) && (value is T)) ? (T)value : defaultValue;
        }
    }

    /// <summary>
    /// Обертка над DataRow, для установки типизированного значения из объекта типа DataRow
    /// </summary>
    public class SafeDataRow
    {
        /// <summary>
        /// A column missing from the table is treated like a null value: each accessor returns its
        /// default instead of throwing.
        /// </summary>
        public readonly DataRow Row;

        public SafeDataRow(DataRow row)
        {
            Row = row;
        }

        [DebuggerStepThrough]
        public bool IsNull(string fieldName)
        {
            // A missing column also counts as null.
            return (!Row.Table.Columns.Contains(fieldName)) || Utils.IsNull(Row[fieldName]);
        }

        [DebuggerStepThrough]
        public object ToObject(string fieldName)
        {
            return Row.Table.Columns.Contains(fieldName) ? Row[fieldName] : null;
        }

        [DebuggerStepThrough]
        public int ToInt32(string fieldName, int defaultValue)
        {
            return Row.Table.Columns.Contains(fieldName)
                       ? SafeConvert.ToInt32(Row[fieldName], defaultValue)
                       : defaultValue;
        }

        [DebuggerStepThrough]
        public int ToInt32(string fieldName)
        {
            return ToInt32(fieldName, 0);
        }

        /// <summary>
        /// defaultValue is an int here and is widened to long.
        /// </summary>
        [DebuggerStepThrough]
        public long ToInt64(string fieldName, int defaultValue)
        {
            return Row.Table.Columns.Contains(fieldName)
                       ? SafeConvert.ToInt64(Row[fieldName], defaultValue)
                       : defaultValue;
        }

        [DebuggerStepThrough]
        public long ToInt64(string fieldName)
        {
            return ToInt64(fieldName, 0);
        }

        [DebuggerStepThrough]
        public decimal ToDecimal(string fieldName)
        {
            return ToDecimal(fieldName, 0);
        }

        [DebuggerStepThrough]
        public decimal ToDecimal(string fieldName, decimal defaultValue)
        {
            return Row.Table.Columns.Contains(fieldName)
                       ? SafeConvert.ToDecimal(Row[fieldName], defaultValue)
                       : defaultValue;
        }

        [DebuggerStepThrough]
        public double ToDouble(string fieldName)
        {
            return ToDouble(fieldName, 0);
        }

        [DebuggerStepThrough]
        public double ToDouble(string fieldName, double defaultValue)
        {
            return Row.Table.Columns.Contains(fieldName)
                       ? SafeConvert.ToDouble(Row[fieldName], defaultValue)
                       : defaultValue;
        }

        [DebuggerStepThrough]
        public string ToString(string fieldName)
        {
            return ToString(fieldName, string.Empty);
        }

        [DebuggerStepThrough]
        public string ToString(string fieldName, string defaultValue)
        {
            return !Row.Table.Columns.Contains(fieldName)
                       ? defaultValue
                       : SafeConvert.ToString(Row[fieldName], defaultValue);
        }

        [DebuggerStepThrough]
        public DateTime ToDateTime(string fieldName)
        {
            // This overload takes no default, so a missing column gives DateTime.MinValue, the
            // same as a null value.
            return Row.Table.Columns.Contains(fieldName)
                       ? SafeConvert.ToDateTime(Row[fieldName])
                       : DateTime.MinValue;
        }

        [DebuggerStepThrough]
        public byte[] ToByteArray(string fieldName)
        {
            return !Row.Table.Columns.Contains(fieldName) ? null : SafeConvert.ToByteArray(Row[fieldName]);
        }
    }

    /// <summary>
    /// Вспомогательный класс для работы с DataSet
    /// </summary>
    public class DataSetHelper
    {
        private readonly DataSet _ds;

        /// <summary>
        /// Инициализирует объект DataSetHelper
        /// </summary>
        /// <param name="ds">Набор данных, с которым работает объект</param>
        public DataSetHelper(DataSet ds)
        {
            _ds = ds;
        }

        /// <summary>
        /// Переименовывает таблицу с именем <paramref name="oldName"/> в
        /// <paramref name="newName"/> и помечает как ключевые указанные столбцы таблицы
        /// </summary>
        /// <param name="oldName">Текущее имя таблицы</param>
        /// <param name="newName">Новое имя таблицы</param>
        /// <param name="keyColumnNames">Имена столбцов, которые должны быть помечены как ключевые</param>
        public void RenameTableAndSetPrimaryKey(string oldName, string newName, params string[] keyColumnNames)
        {
            // A missing table is skipped silently.
            if (_ds.Tables.Contains(oldName))
            {
                var tbl = _ds.Tables[oldName];
                tbl.TableName = newName;
                // Key columns are looked up on the renamed table object. The rename does not
                // affect column lookup.
                DataColumnHelper.SetPrimaryKey(tbl, keyColumnNames);
            }
        }

        /// <summary>
        /// Переименовывает таблицу с именем <paramref name="oldName"/> в
        /// <paramref name="newName"/>
        /// </summary>
        /// <param name="oldName">Текущее имя таблицы</param>
        /// <param name="newName">Новое имя таблицы</param>
        public void RenameTable(string oldName, string newName)
        {
            if (_ds.Tables.Contains(oldName))
            {
                _ds.Tables[oldName].TableName = newName;
            }
        }

        /// <summary>
        /// Устанавливает первичный ключ таблицы
        /// </summary>
        /// <param name="tableName">Имя таблицы</param>
        /// <param name="keyColumnNames">Имена колонок первичного ключа</param>
        public void SetPrimaryKey(string tableName, params string[] keyColumnNames)
        {
            try
            {
                // A missing table is ignored. Only errors from setting the key are wrapped with
                // the table name.
                if (_ds.Tables.Contains(tableName))
                {
                    DataColumnHelper.SetPrimaryKey(_ds.Tables[tableName], keyColumnNames);
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Системная ошибка при установке первичного ключа таблицы '" + tableName + "'.\r\nОбратитесь к Администратору системы.", ex);
            }
        }
    }
}
