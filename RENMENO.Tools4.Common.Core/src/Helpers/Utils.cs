using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlTypes;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using RENMENO.Tools4.Common.Core;
using log4net;

namespace RENMENO.Tools4.Common.Core.Helpers
{
    /// <summary>
    /// Вспомогательный класс
    /// </summary>
    public static class Utils
    {
        public static readonly NumberFormatInfo SqlSafeNumberFormat;

        /// <summary>
        /// Русская культура: используется для вывода на экран, чаще всего
        /// </summary>
        public static readonly CultureInfo RussianCultureInfo;

        /// <summary>
        /// Английская культура: используется для работы с SQL-сервером
        /// </summary>
        public static readonly CultureInfo EnglishCultureInfo;

        static Utils()
        {
            RussianCultureInfo = new CultureInfo("ru", false);
            EnglishCultureInfo = new CultureInfo("en", false);
            // The format is cloned from the current culture, and only the separators are forced,
            // so that numbers formatted for SQL text always use "." and no grouping.
            SqlSafeNumberFormat = (NumberFormatInfo)CultureInfo.CurrentCulture.NumberFormat.Clone();
            SqlSafeNumberFormat.NumberDecimalSeparator = ".";
            SqlSafeNumberFormat.NumberGroupSeparator = string.Empty;
            SqlSafeNumberFormat.CurrencyDecimalSeparator = ".";
        }

        /// <summary>
        /// Проверить строку на пустоту без учета начальных и конечных неотображаемых символов
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        public static bool IsEmpty(string val)
        {
            return val == null || val.Trim().Length == 0;
        }

        /// <summary>
        /// Проверить на пустоту строку, чтобы не было неотображаемых символов при strict == false
        /// </summary>
        /// <param name="val"></param>
        /// <param name="strict"></param>
        /// <returns></returns>
        public static bool IsEmpty(string val, bool strict)
        {
            // In strict mode only null or "" count as empty, so "  " is not empty. In non-strict
            // mode whitespace-only strings count as empty.
            return val == null || (strict && val.Length == 0) || (!strict && val.Trim().Length == 0);
        }

        /// <summary>
        /// Проверить на пустоту значение даты
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        public static bool IsEmpty(DateTime val)
        {
            return val == DateTime.MinValue;
        }

        /// <summary>
        /// Проверить на пустоту значение временного интервала
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        public static bool IsEmpty(TimeSpan val)
        {
            // Here empty means TimeSpan.MinValue, not TimeSpan.Zero, which is the default used by
            // SafeConvert.ToTimeSpan.
            return val == TimeSpan.MinValue;
        }

        /// <summary>
        /// Проверить на тип объекта DBNull
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        public static bool IsNull(object val)
        {
            return val == null || val == DBNull.Value;
        }

        /// <summary>
        /// Обработка строковых констант для передачи их в Sql как строковых типов. Символ одиночной кавычки удваивается
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        public static string ToSqlStringConstant(string val)
        {
            return val == null || val.Length <= 0 ? val : val.Replace("'", "''");
        }

        /// <summary>
        /// Обработка строковых констант для передачи их в Sql как строковых типов для фильтра like ''. Символ одиночной кавычки удваивается
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        public static string ToSqlMaskStringConstant(string val)
        {
            if (val != null && val.Length > 0)
            {
                // If the value already contains %, it is treated as a ready mask and is not
                // wrapped. Otherwise it becomes %value%. Null or empty becomes "%", which matches
                // everything.
                if (val.IndexOf("%") >= 0)
                    return val.Replace("'", "''");
                return string.Format("%{0}%", val.Replace("'", "''"));
            }
            else
                return "%";
        }

        /// <summary>
        /// Вывести полную строку ошибок с учетом внутренних
        /// </summary>
        /// <param name="ex">Ошибка которую нужно вывести</param>
        /// <returns></returns>
        public static string GetFullExceptionString(Exception ex)
        {
            string rv = string.Empty;
            while (ex != null)
            {
                // Each message, starting with the outermost, is preceded by a newline, so the
                // result starts with "\n" unless ex is null.
                rv += string.Format("\n{0}", ex.Message);
                ex = ex.InnerException;
            }
            return rv;
        }

        /// <summary>
        /// Обработка таблицы таким образом, чтобы ее можно было использовать в BaseObject.Filter для 
        /// выборки справочников
        /// </summary>
        /// <param name="dv"></param>
        /// <param name="columnNameForFilter">Поле таблицы по которому производится наложение условия</param>
        /// <param name="columnName"></param>
        /// <param name="additionalFilter"></param>
        /// <returns></returns>
        public static string GetInFilterString(DataView dv, string columnNameForFilter, string columnName, string additionalFilter)
        {
            var sb = new StringBuilder(columnNameForFilter);
            if (dv.Count > 0)
            {
                sb.Append(" in (");
                // Values are inserted as ToString() text without quoting, so this suits numeric
                // keys. An empty view gives "in (null)", which matches no rows.
                sb.Append(dv[0].Row[columnName].ToString());
                for (int i = 1; i < dv.Count; i++)
                    sb.AppendFormat(",{0}", dv[i].Row[columnName].ToString());
                sb.Append(")");
            }
            else
            {
                sb.Append(" in (null)");
            }
            // additionalFilter is appended verbatim with no separator, so it must start with its
            // own " and ..." or similar.
            sb.Append(additionalFilter);
            return sb.ToString();
        }

        /// <summary>
        /// Обработка таблицы таким образом, чтобы ее можно было использовать в BaseObject.Filter для 
        /// выборки справочников
        /// </summary>
        /// <param name="values"></param>
        /// <param name="columnNameForFilter">Поле таблицы по которому производится наложение условия</param>
        /// <param name="additionalFilter"></param>
        /// <returns></returns>
        public static string GetInFilterString(int[] values, string columnNameForFilter, string additionalFilter)
        {
            var sb = new StringBuilder(columnNameForFilter);
            if (values.Length > 0)
            {
                sb.Append(" in (");
                sb.Append(values[0].ToString());
                for (int i = 1; i < values.Length; i++)
                    sb.AppendFormat(",{0}", values[i].ToString());
                sb.Append(")");
            }
            else
            {
                sb.Append(" in (null)");
            }
            sb.Append(additionalFilter);
            return sb.ToString();
        }

        /// <summary>
        /// Округление значения тем же самым способом, как и в SQL
        /// </summary>
        /// <param name="d"></param>
        /// <param name="decimals"></param>
        /// <returns></returns>
        public static decimal Round(decimal d, int decimals)
        {
            // SqlDecimal.Round rounds half away from zero. For example, 2.5 with 0 decimals gives
            // 3, whereas decimal.Round would give 2.
            return SqlDecimal.Round(d, decimals).Value;
        }

        /// <summary>
        /// Округление значения таким же способом, как в SQL
        /// </summary>
        /// <param name="d"></param>
        /// <returns></returns>
        public static decimal Floor(decimal d)
        {
            return SqlDecimal.Floor(d).Value;
        }

        /// <summary>
        /// Округление таким же способом, как в SQL
        /// </summary>
        /// <param name="d"></param>
        /// <returns></returns>
        public static decimal Ceiling(decimal d)
        {
            return SqlDecimal.Ceiling(d).Value;
        }

        /// <summary>
        /// Возвращает NULL, если value равен nullValue
        /// </summary>
        /// <param name="value"></param>
        /// <param name="nullValue"></param>
        /// <returns></returns>
        public static object NullIf(DateTime value, DateTime nullValue)
        {
            return value != nullValue ? value : (object)null;
        }

        /// <summary>
        /// Возвращает NULL, если value равен DateTime.MinValue
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static object NullIf(DateTime value)
        {
            return NullIf(value, DateTime.MinValue);
        }

        /// <summary>
        /// Возвращает NULL, если value равен nullValue
        /// </summary>
        /// <param name="value"></param>
        /// <param name="nullValue"></param>
        /// <returns></returns>
        public static object NullIf(decimal value, decimal nullValue = decimal.MinValue)
        {
            // decimal.MinValue is the default sentinel for "no value".
            return value != nullValue ? value : (object)null;
        }

        /// <summary>
        /// Проверить, новее ли файл newFilePath, чем файл oldFilePath (по версии файла, а при ее отсутствии - по дате последней записи)
        /// </summary>
        /// <param name="newFilePath"></param>
        /// <param name="oldFilePath"></param>
        /// <returns></returns>
        public static bool IsFileNewerThen(string newFilePath, string oldFilePath)
        {
            return IsFileNewerThen(null, DateTime.MinValue, newFilePath, oldFilePath);
        }

        /// <summary>
        /// Проверка устаревания файла существующего на диске  
        /// newVersionInfo - версия добавляемого файла, newLastWriteTime - дата изменения добавляемого файла, 
        /// newFilePath - путь добавляемого файла, oldFilePath - путь файла на диске. 
        /// Если newVersionInfo == null тогда версия определяется из newFilePath. 
        /// Если newLastWriteTime == DateTime.MinValue тогда получается из файла newFilePath
        /// </summary>
        /// <param name="newVersionInfo">Если  == null, то параметр получается из файла newFilePath</param>
        /// <param name="newLastWriteTime">Если == DateTime.MinValue, то параметр получается из файла newFilePath</param>
        /// <param name="newFilePath"></param>
        /// <param name="oldFilePath"></param>
        /// <returns></returns>
        public static bool IsFileNewerThen(FileVersionInfo newVersionInfo, DateTime newLastWriteTime, string newFilePath, string oldFilePath)
        {
            try
            {
                if (newVersionInfo == null)
                {
                    // Without an explicit version info, a missing new file is never considered
                    // newer.
                    if (IsEmpty(newFilePath) || !File.Exists(newFilePath))
                    {
                        return false;
                    }
                    newVersionInfo = FileVersionInfo.GetVersionInfo(newFilePath);
                }
                // A missing old file always counts as older, so the new file wins.
                if (IsEmpty(oldFilePath) || !File.Exists(oldFilePath))
                {
                    return true;
                }
                // If the new file carries a version string, the comparison is by
                // major.minor.build.private only. Equal versions give false, even if the
                // timestamps differ.
                if (!IsEmpty(newVersionInfo.FileVersion))
                {
                    var oldVersionInfo = FileVersionInfo.GetVersionInfo(oldFilePath);
                    return (newVersionInfo.FileMajorPart > oldVersionInfo.FileMajorPart)
                        || (newVersionInfo.FileMajorPart == oldVersionInfo.FileMajorPart && newVersionInfo.FileMinorPart > oldVersionInfo.FileMinorPart)
                        || (newVersionInfo.FileMajorPart == oldVersionInfo.FileMajorPart && newVersionInfo.FileMinorPart == oldVersionInfo.FileMinorPart && newVersionInfo.FileBuildPart > oldVersionInfo.FileBuildPart)
                        || (newVersionInfo.FileMajorPart == oldVersionInfo.FileMajorPart && newVersionInfo.FileMinorPart == oldVersionInfo.FileMinorPart && newVersionInfo.FileBuildPart == oldVersionInfo.FileBuildPart && newVersionInfo.FilePrivatePart > oldVersionInfo.FilePrivatePart);
                }
                else
                {
                    if (IsEmpty(newLastWriteTime))
                    {
                        newLastWriteTime = System.IO.File.GetLastWriteTimeUtc(newFilePath);
                    }
                    var oldLastWriteTime = System.IO.File.GetLastWriteTimeUtc(oldFilePath);
                    // The comparison uses UTC so that daylight-saving shifts do not change the
                    // result. If newLastWriteTime was passed in, it must be UTC too.
                    return newLastWriteTime.Ticks > oldLastWriteTime.Ticks;
                }

            }
            catch (Exception ex)
            {
                // Every failure is rewrapped with both paths, so callers see a plain Exception,
                // not IOException.
                throw new Exception(string.Format("Ошибка при сравнении файлов {0} и {1}.", newFilePath, oldFilePath), ex);
            }
         

        }

        /// <summary>
        /// Проверка элемента value, что он имеется в списке list
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="list"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static bool ExistsInList<T>(List<T> list, T value) where T : IComparable<T>
        {
            if (list.Exists(obj =>
            {
                if (obj.CompareTo(value) == 0)
                    return true;
                else
                    return false;
            }))
                return true;
            return false;
        }

        /// <summary>
        /// Создать DateTime из тиков UTC, если 0, то задается defValue
        /// </summary>
        /// <param name="utcTicks"></param>
        /// <param name="defValue"></param>
        /// <returns></returns>
        public static DateTime FromUtcTicks(long utcTicks, DateTime defValue)
        {
            // Zero ticks mean "no value". Otherwise the ticks are read as UTC and returned in
            // local time, mirroring ToUtcTicks.
            return utcTicks != 0 ? new DateTime(utcTicks, DateTimeKind.Utc).ToLocalTime() : defValue;
        }

        /// <summary>
        /// Создать DateTime из тиков UTC, если 0, то будет  DateTime.MinValue
        /// </summary>
        /// <param name="utcTicks"></param>
        /// <returns></returns>
        public static DateTime FromUtcTicks(long utcTicks)
        {
            return FromUtcTicks(utcTicks, DateTime.MinValue);
        }

        /// <summary>
        /// Создается тиковое значение из локального DateTime, если не DateTime.MinValue, если DateTime.MinValue то задается 0
        /// </summary>
        /// <param name="localDate"></param>
        /// <returns></returns>
        public static long ToUtcTicks(DateTime localDate)
        {
            // DateTime.MinValue maps to 0, so it round-trips with FromUtcTicks. The input is
            // treated as local unless its Kind says otherwise.
            return localDate != DateTime.MinValue ? localDate.ToUniversalTime().Ticks : 0;
        }

        /// <summary>
        /// Запустить сбор мусора.
        /// </summary>
        public static void ClearMem()
        {
            // The second collection reclaims objects whose finalizers ran during the first wait.
            System.GC.Collect();
            System.GC.WaitForPendingFinalizers();
            System.GC.Collect();
            System.GC.WaitForPendingFinalizers();
        }

        /// <summary>
        /// Получить массив int[] из массива byte[] 
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static int[] GetIntArray(byte[] data)
        {
            var lst = new List<int>();
            for (int i = 0; i < data.Length; i++)
            {
                int val = data[i];
                lst.Add(val);
            }
            return lst.ToArray();
        }

        /// <summary>
        /// Получить массив байтов из массива целочисленных значений с проверкой по шкале значений 
        /// byte.MinValue -  byte.MaxValue
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static byte[] GetByteArrayLengthRestriction(int[] data)
        {
            var lst = new List<byte>();
            for (int i = 0; i < data.Length; i++)
            {
                var val = BitConverter.GetBytes(data[i]);
                // Accepts only values 0-255. The first byte is taken as the low-order byte, which
                // assumes little-endian BitConverter output. Negative values fail because their
                // high bytes are non-zero.
                if (val[1] != 0 || val[2] != 0 || val[3] != 0)
                    throw new FormatException("Массив целочисленных значений не может быть преобразован в массив байтов такой же длины");
                lst.Add(val[0]);
            }
            return lst.ToArray();
        }

        /// <summary>
        /// Сравнить содержимое двух массивов байтов
        /// </summary>
        /// <param name="left"></param>
        /// <param name="right"></param>
        /// <returns></returns>
        public static bool CompareArrays(byte[] left, byte[] right)
        {
            // Null arrays throw here, unlike Hashing.CompareHashes, which returns false.
            if (left.Length != right.Length)
                return false;
            for (int i = 0; i < left.Length; i++)
            {
                if (left[i] != right[i])
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Очистить строку от недопустимых символов пути
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static string RemoveInvalidPathChars(string fileName)
        {
            // The invalid file-name set is combined with the invalid path set, so separators such
            // as '\' are removed as well.
            string strInvalidFileChars = new string(Path.GetInvalidFileNameChars()) + new string(Path.GetInvalidPathChars());
            foreach (var ch in strInvalidFileChars)
                fileName = fileName.Replace(ch.ToString(), string.Empty);
            return fileName;
        }

        /// <summary>
        /// Заменить в строке недопустимые символы пути
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static string ReplaceInvalidPathChars(string fileName, char replacement)
        {
            string strInvalidFileChars = new string(Path.GetInvalidFileNameChars()) + new string(Path.GetInvalidPathChars());
            foreach (var ch in strInvalidFileChars)
                fileName = fileName.Replace(ch, replacement);
            return fileName;
        }
    }
}
