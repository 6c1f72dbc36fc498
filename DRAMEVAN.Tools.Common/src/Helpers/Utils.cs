using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlTypes;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using DRAMEVAN.Tools.Common.FileManagement;
using NLog;

namespace DRAMEVAN.Tools.Common.Helpers
{
    /// <summary>
    /// Утилиты
    /// </summary>
    // ReSharper disable once InconsistentNaming
    public static class Utils
    {
        /// <summary>
        /// Формат чисел для записи в SQL запросах
        /// </summary>
        public static readonly NumberFormatInfo SqlSafeNumberFormat;

        /// <summary>
        /// Русская культура
        /// </summary>
        public static readonly CultureInfo RussianCultureInfo = new CultureInfo("ru-RU", false);

        /// <summary>
        /// Английская культура
        /// </summary>
        public static readonly CultureInfo EnglishCultureInfo = new CultureInfo("en-US", false);

        private static ILogger _logger = LogManager.GetCurrentClassLogger();

        static Utils()
        {
            // The current culture's NumberFormat may be read-only, so the clone is changed
            // instead. CultureInfo.CurrentCulture stays untouched.
            SqlSafeNumberFormat = (NumberFormatInfo)CultureInfo.CurrentCulture.NumberFormat.Clone();
            // SQL numeric literals need '.' and no grouping, so 1234.5 is written as "1234.5" and
            // not in the "1 234,5" form of a ru-RU culture.
            SqlSafeNumberFormat.NumberDecimalSeparator = ".";
            SqlSafeNumberFormat.NumberGroupSeparator = string.Empty;
            SqlSafeNumberFormat.CurrencyDecimalSeparator = ".";
        }

        [DllImport("MSI.DLL", CharSet = CharSet.Auto)]
        private static extern uint MsiGetComponentPath(
            string szProduct, string szComponent, StringBuilder lpPathBuf, ref int pcchBuf);

        [DllImport("msi.dll")]
        private static extern uint MsiEnumRelatedProducts(string lpUpgradeCode, uint dwReserved, uint lProductIndex, StringBuilder lpProductBuf);

        /// <summary>
        /// Признак того, что строка пуста или является null
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        public static bool IsEmpty(this string val)
        {
            // A string of only whitespace also counts as empty.
            return val == null || val.Trim().Length == 0;
        }

        /// <summary>
        /// Признак того, что дата равна  <see cref="DateTime.MinValue"/>
        /// </summary>
        /// <param name="val">Дата для анализа</param>
        /// <returns></returns>
        public static bool IsEmpty(DateTime val)
        {
            return val == DateTime.MinValue;
        }

        /// <summary>
        /// Признак того, что данные равны null или <see cref="DBNull.Value"/>
        /// </summary>
        /// <param name="val">Данные для анализа</param>
        /// <returns></returns>
        public static bool IsNull(object val)
        {
            // Values read from a DataRow use DBNull.Value for database nulls, so both forms count
            // as null.
            return val == null || val.Equals(DBNull.Value);
        }

        /// <summary>
        /// Преобразует строку, включающую в себя символы ' к строке, для записи в запрос на языке SQL
        /// </summary>
        /// <param name="val">Строка для записи в запрос на языке SQL</param>
        /// <returns></returns>
        public static string ToSqlStringConstant(string val)
        {
            // Only single quotes are doubled, so O'Neil becomes O''Neil. Null and empty strings
            // are returned as they are.
            if (val != null && (val.Length > 0))
                return val.Replace("'", "''");
            return val;
        }

        /// <summary>
        /// Преобразует строку, включающую в себя символы ' к строке, для записи в запрос на языке SQL, заключенной в символы %, для вхождения подстроки
        /// </summary>
        /// <param name="val">Строка для записи в запрос на языке SQL</param>
        /// <returns></returns>
        public static string ToSqlMaskStringConstant(string val)
        {
            if (!string.IsNullOrEmpty(val))
            {
                // A value that already contains % is taken as a ready pattern and is only
                // quote-escaped. "ab" gives "%ab%", while "a%b" stays "a%b".
                return val.IndexOf("%", StringComparison.Ordinal) >= 0 ? val.Replace("'", "''") : ("%" + val.Replace("'", "''") + "%");
            }
            // Null or empty input gives "%", which matches any string in LIKE.
            return "%";
        }

        /// <summary>
        /// Возвращает строку, включающую в себя всю цепочку сообщений сообщений об ошибках
        /// </summary>
        /// <param name="ex">Объект, включающий в себя сообщение об ошибки и, возможно, цепочку сообщений об ошибках</param>
        /// <returns></returns>
        public static string GetFullExceptionString(Exception ex)
        {
            var curEx = ex;
            var s = string.Empty;
            while (curEx != null)
            {
                // Each message is preceded by a newline, so a non-empty result starts with "\n". A
                // null exception gives an empty string.
                s += "\n" + curEx.Message;
                curEx = curEx.InnerException;
            }
            return s;
        }

        /// <summary>
        /// Возвращает пару имя колонки - фильтр
        /// </summary>
        /// <param name="dv">Объект типа <see cref="DataView"/>, включающий в себя данные для получения фильтра</param>
        /// <param name="columnNameForFilter">Имя колонки, в которой присутствует фильтр</param>
        /// <param name="columnName">Имя колонки, из которой берутся данные для фильтра</param>
        /// <param name="additionalFilter">Дополнительный фильтр</param>
        /// <returns></returns>
        public static string GetInFilterString(DataView dv, string columnNameForFilter, string columnName, string additionalFilter)
        {
            // The result looks like "Id in (1,2,3)" followed directly by additionalFilter with no
            // separator. The extra filter must therefore start with its own operator, such as "
            // and ...".
            var sb = new StringBuilder(columnNameForFilter);
            if (dv.Count > 0)
            {
                sb.Append(" in (");
                // Values are appended unquoted through ToString, so the source column must hold
                // numbers.
                sb.Append(dv[0].Row[columnName]);
                for (var i = 1; i < dv.Count; i++)
                {
                    sb.AppendFormat(",{0}", dv[i].Row[columnName]);
                }
                sb.Append(")");
            }
            else
            {
                // An empty source gives "in (null)", which matches no rows and avoids an empty,
                // invalid list.
                sb.Append(" in (null)");
            }

            sb.Append(additionalFilter);

            return sb.ToString();
        }

        /// <summary>
        /// Возвращает пару имя колонки - фильтр
        /// </summary>
        /// <param name="values">Данные для получения фильтра</param>
        /// <param name="columnNameForFilter">Имя колонки, в которой присутствует фильтр</param>
        /// <param name="additionalFilter">Дополнительный фильтр</param>
        /// <returns></returns>
        public static string GetInFilterString(int[] values, string columnNameForFilter, string additionalFilter)
        {
            var sb = new StringBuilder(columnNameForFilter);
            if (values.Length > 0)
            {
                sb.Append(" in (");
                sb.Append(values[0].ToString());
                for (var i = 1; i < values.Length; i++)
                {
                    sb.AppendFormat(",{0}", values[i].ToString());
                }
                sb.Append(")");
            }
            else
            {
                // As with the DataView overload, an empty array matches no rows. The values array
                // itself must not be null.
                sb.Append(" in (null)");
            }

            sb.Append(additionalFilter);

            return sb.ToString();
        }

        /// <summary>
        /// Округление без явного преобразования
        /// </summary>
        /// <param name="d">Округляемое число</param>
        /// <param name="decimals">Кол-во знаков после запятой</param>
        /// <returns></returns>
        public static decimal Round(decimal d, int decimals)
        {
            // The decimal argument converts implicitly to SqlDecimal, and .Value converts the
            // result back to decimal.
            return SqlDecimal.Round(d, decimals).Value;
        }

        /// <summary>
        /// Слой над SqlDecimal.Floor
        /// </summary>
        public static decimal Floor(decimal d)
        {
            return SqlDecimal.Floor(d).Value;
        }

        /// <summary>
        /// Слой над SqlDecimal.Ceiling
        /// </summary>
        public static decimal Ceiling(decimal d)
        {
            return SqlDecimal.Ceiling(d).Value;
        }

        /// <summary>
        /// NullIf
        /// </summary>
        public static object NullIf(DateTime value, DateTime nullValue)
        {
            // The sentinel value maps to null so that callers can store a database null. Any other
            // value is returned boxed.
            return value == nullValue ? null : (object)value;
        }

        /// <summary>
        /// NullIf
        /// </summary>
        public static object NullIf(DateTime value)
        {
            return NullIf(value, DateTime.MinValue);
        }

        /// <summary>
        /// NullIf
        /// </summary>
        public static object NullIf(decimal value, decimal nullValue)
        {
            return value == nullValue ? null : (object)value;
        }

        /// <summary>
        /// NullIf
        /// </summary>
        public static object NullIf(decimal value)
        {
            // decimal.MinValue serves as the "no value" sentinel.
            return NullIf(value, decimal.MinValue);
        }

        /// <summary>
        /// Проверяет, что файл с командной строки строго новее, чем файл в качестве параметра
        /// </summary>
        /// <param name="newFilePath">Новый файл</param>
        /// <param name="oldFilePath">Старый файл</param>
        /// <returns>Результат сравнения</returns>
        public static bool IsFileNewerThen(string newFilePath, string oldFilePath)
        {
            // A null version and DateTime.MinValue make the full overload read both from the new
            // file on disk.
            return Utils.IsFileNewerThen(null, DateTime.MinValue, newFilePath, oldFilePath);
        }

        /// <summary>
        /// Проверяет, что файл с командной строки строго новее, чем файл в качестве параметра
        ///  или новый файл existed, а его нет.
        /// </summary>
        /// <param name="newVersionInfo">Версия нового файла</param>
        /// <param name="newLastWriteTime">Дата модификации нового файла</param>
        /// <param name="newFilePath">Новый файл</param>
        /// <param name="oldFilePath">Старый файл</param>
        /// <returns>Результат сравнения</returns>
        public static bool IsFileNewerThen(FileVersionInfo newVersionInfo, DateTime newLastWriteTime, string newFilePath, string oldFilePath)
        {
            try
            {
                if (newVersionInfo == null)
                {
                    // A new file that is absent or not named never counts as newer.
                    if (Utils.IsEmpty(newFilePath) || !File.Exists(newFilePath))
                    {
                        return false;
                    }
                    newVersionInfo = FileVersionInfo.GetVersionInfo(newFilePath);
                }

                // When the old file is missing, any existing new file counts as newer.
                if (Utils.IsEmpty(oldFilePath) || !File.Exists(oldFilePath))
                {
                    return true;
                }
                if (!Utils.IsEmpty(newVersionInfo.FileVersion))
                {
                    var oldFileVersionInfo = FileVersionInfo.GetVersionInfo(oldFilePath);
                    return (newVersionInfo.FileMajorPart > oldFileVersionInfo.FileMajorPart)
                        || (newVersionInfo.FileMajorPart == oldFileVersionInfo.FileMajorPart
                        && newVersionInfo.FileMinorPart > oldFileVersionInfo.FileMinorPart)
                        || (newVersionInfo.FileMajorPart == oldFileVersionInfo.FileMajorPart
                        && newVersionInfo.FileMinorPart == oldFileVersionInfo.FileMinorPart
                        && newVersionInfo.FileBuildPart > oldFileVersionInfo.FileBuildPart)
                        || (newVersionInfo.FileMajorPart == oldFileVersionInfo.FileMajorPart
                        && newVersionInfo.FileMinorPart == oldFileVersionInfo.FileMinorPart
                        && newVersionInfo.FileBuildPart == oldFileVersionInfo.FileBuildPart
                        && newVersionInfo.FilePrivatePart > oldFileVersionInfo.FilePrivatePart);
                }
                else
                {
                    // Without a version the UTC last-write times are compared, and the ticks must
                    // be strictly greater. A caller-supplied newLastWriteTime must be UTC for this
                    // comparison to hold.
                    if (Utils.IsEmpty(newLastWriteTime))
                    {
                        newLastWriteTime = File.GetLastWriteTimeUtc(newFilePath);
                    }
                    var swDateTime = File.GetLastWriteTimeUtc(oldFilePath);
                    return newLastWriteTime.Ticks > swDateTime.Ticks;
                }
            }
            catch (Exception ex)
            {
                // Any failure is rethrown with both paths in the message; the method never reports
                // an error through its return value.
                throw new Exception("Ошибка при сравнении файлов " + newFilePath + " и " + oldFilePath + ".", ex);
            }
        }

        /// <summary>
        /// Вычисляет хэширование строки
        /// </summary>
        /// <param name="val">Строка</param>
        /// <returns>Хэш</returns>
        public static byte[] GetStringHash(string val)
        {
            // Characters outside ASCII are each encoded as '?' before hashing. The MD5 result is
            // 16 bytes.
            var bytes = Encoding.ASCII.GetBytes(val);
            var mD5 = new MD5CryptoServiceProvider();
            return mD5.ComputeHash(bytes);
        }

        /// <summary>
        /// Преобразует строку hex значений в массив байтов
        /// </summary>
        /// <param name="str">Строка hex значений</param>
        /// <returns></returns>
        public static byte[] HexToBytes(string str)
        {
            // Empty or odd-length input gives an empty array rather than throwing.
            if (str.Length == 0 || str.Length % 2 != 0)
                return new byte[0];

            var buffer = new byte[str.Length / 2];
            char c;
            // sx advances twice per byte, once in the loop header and once at the second nibble.
            // Example: "1aF0" gives {0x1A, 0xF0}.
            for (int bx = 0, sx = 0; bx < buffer.Length; ++bx, ++sx)
            {
                // Convert first half of byte
                c = str[sx];
                // Comparing with 'Z' separates upper-case from lower-case hex letters, so both
                // cases are accepted.
                buffer[bx] = (byte)((c > '9' ? (c > 'Z' ? (c - 'a' + 10) : (c - 'A' + 10)) : (c - '0')) << 4);

                // Convert second half of byte
                c = str[++sx];
                buffer[bx] |= (byte)(c > '9' ? (c > 'Z' ? (c - 'a' + 10) : (c - 'A' + 10)) : (c - '0'));
            }

            return buffer;
        }

        /// <summary>
        /// Проверяет, что заданный элемент есть в списке
        /// </summary>
        /// <typeparam name="T">Тип элементов в списке</typeparam>
        /// <param name="list">Список</param>
        /// <param name="value">Пример</param>
        /// <returns>Результат</returns>
        public static bool ExistsInList<T>(List<T> list, T value) where T : IComparable<T>
        {
            // Elements match by CompareTo == 0, not by Equals.
            if (list.Exists(delegate(T obj)
            {
                if (obj.CompareTo(value) == 0) return true;
                return false;
            }))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Метод преобразует utc ticks в локальную дату
        /// </summary>
        /// <param name="utcTicks">utc тики</param>
        /// <param name="defValue">Значение по умолчанию, если ticks равны 0</param>
        /// <returns></returns>
        public static DateTime FromUtcTicks(long utcTicks, DateTime defValue)
        {
            // 0 ticks marks "no date" and gives defValue. Kind is set to Utc so that ToLocalTime
            // applies the local offset.
            return (utcTicks != 0) ? new DateTime(utcTicks, DateTimeKind.Utc).ToLocalTime() : defValue;
        }

        /// <summary>
        /// Метод преобразует Ticks в дату
        /// </summary>
        /// <param name="utcTicks">Тики</param>
        /// <returns></returns>
        public static DateTime FromTicks(long utcTicks)
        {
            return FromTicks(utcTicks, DateTime.MinValue);
        }

        /// <summary>
        /// Метод преобразует Ticks в дату
        /// </summary>
        /// <param name="utcTicks">Тики</param>
        /// <param name="defValue">Значение по умолчанию, если ticks равны 0</param>
        /// <returns></returns>
        public static DateTime FromTicks(long utcTicks, DateTime defValue)
        {
            // Despite the parameter name, the result has Kind Unspecified and no time-zone shift
            // is applied.
            return (utcTicks != 0) ? new DateTime(utcTicks) : defValue;
        }

        /// <summary>
        /// Метод преобразует utc ticks в локальную дату
        /// </summary>
        /// <param name="utcTicks"></param>
        /// <returns></returns>
        public static DateTime FromUtcTicks(long utcTicks)
        {
            return FromUtcTicks(utcTicks, DateTime.MinValue);
        }

        /// <summary>
        /// Метод преобразует дату в utc ticks
        /// </summary>
        /// <param name="localDate"></param>
        /// <returns></returns>
        public static long ToUtcTicks(DateTime localDate)
        {
            // DateTime.MinValue maps to 0, which mirrors FromUtcTicks. ToUniversalTime treats an
            // Unspecified kind as local time.
            return (localDate != DateTime.MinValue) ? localDate.ToUniversalTime().Ticks : 0;
        }

        /// <summary>
        /// Получение строки из бинарных данных
        /// </summary>
        /// <param name="data">Бинарные данные</param>
        public static string DecompressString(byte[] data)
        {
            // Null and a zero-length decompression result both give an empty string.
            if (data == null) return string.Empty;

            var decompressData = Compression.DecompressData(data);
            return decompressData == null || decompressData.Length == 0 ? string.Empty : Encoding.UTF8.GetString(decompressData);
        }

        /// <summary>
        /// Сжатие строки в бинарные данные
        /// </summary>
        /// <param name="str">Строка</param>
        public static byte[] CompressString(string str)
        {
            var data = Encoding.UTF8.GetBytes(str);
            using (var ms = new MemoryStream())
            {
                using (var compressStream = new GZipStream(ms, CompressionMode.Compress))
                {
                    compressStream.Write(data, 0, data.Length);
                    // The gzip stream must be closed before ToArray so that its final block and
                    // footer reach ms. Otherwise the output cannot be decompressed.
                    compressStream.Close();
                    return ms.ToArray();
                }
            }
        }

        /// <summary>
        /// Получение int массива из байтового массива
        /// </summary>
        /// <param name="data"> Byte массив </param>
        public static int[] GetIntArray(IEnumerable<byte> data)
        {
            // Each byte (0..255) is widened to int.
            return data.Select(i => (int)i).ToArray();
        }

        /// <summary>
        /// Получение byte массива из int массива
        /// </summary>
        /// <param name="data"> Массив </param>
        public static byte[] GetByteArrayLengthRestriction(int[] data)
        {
            var byteList = new List<byte>();
            foreach (var i in data)
            {
                var bytes = BitConverter.GetBytes(i);

                // Every value must lie in 0..255. A non-zero higher byte, including for any
                // negative value, throws so that no data is silently truncated.
                if (bytes[1] + bytes[2] + bytes[3] != 0)
                    throw new FormatException("Массив целочисленных значений не может быть преобразован в массив байтов такой же длины");

                byteList.Add(bytes[0]);
            }
            return byteList.ToArray();
        }

        /// <summary> 
        /// Сравнение по байтовое массивов 
        /// </summary> 
        public static bool CompareArrays(byte[] left, byte[] right)
        {
            if (left == null || right == null) return false;

            return left.Length == right.Length && !left.Where((t, i) => t != right[i]).Any();
        }

        /// <summary>
        /// Получить часть данных из массива заданной длины
        /// </summary>
        /// <param name="data">Данные</param>
        /// <param name="partSize">Размер части</param>
        /// <param name="partNumber">Порядковый номер части</param>
        public static byte[] GetDataPart(byte[] data, int partSize, int partNumber)
        {
            // partNumber is zero-based. For 10 bytes with partSize 4, parts 0 and 1 hold 4 bytes
            // each and part 2 starts at offset 8.
            var restLen = partSize * partNumber;
            if (data.Length - restLen < partSize)
            {
                // The last part is shortened to the remaining bytes, so part 2 above holds 2
                // bytes.
                partSize = data.Length - restLen;
            }

            var part = new byte[partSize];
            Buffer.BlockCopy(data, restLen, part, 0, partSize);
            return part;
        }

        /// <summary>
        /// Получить количество частей, на которое необходимо разбить последовательность
        /// </summary>
        /// <param name="dataLength"></param>
        /// <param name="partSize"></param>
        public static int GetPartCounts(int dataLength, int partSize)
        {
            // This is ceiling division: 10 and 4 give 3, while 8 and 4 give 2. A partSize of 0
            // throws DivideByZeroException.
            return dataLength % partSize == 0 ? dataLength / partSize : (dataLength / partSize + 1);
        }

        /// <summary>
        /// Распаковка данных (gzip)
        /// </summary>
        /// <param name="data">Сжатые данные</param>
        /// <param name="decompresSeData">Декомпрессированные данные</param>
        /// <returns>false - данные не сжаты (скомпрессированы)</returns>
        public static bool DecompressData(byte[] data, out byte[] decompresSeData)
        {
            // The out value stays null when decompression throws. In that case false is returned
            // and the error is only logged as a warning.
            decompresSeData = null;
            try
            {
                decompresSeData = Compression.DecompressData(data);
                return true;
            }
            catch (Exception ex)
            {
                _logger.Warn(Errors.FormatError(ex, "Application"));
                return false;
            }
        }

        /// <summary>
        /// Получить путь к Desk.exe
        /// </summary>
        /// <returns></returns>
        public static string GetDeskExecutablePath()
        {
            return GetComponentPath("{98F00169-375F-476e-B3EE-0220A537114F}", "{C363E80B-33CA-4BE4-9BAB-0D55594E4257}");
        }

        /// <summary>
        /// Получить путь к компоненту по id продукта
        /// </summary>
        /// <returns></returns>
        public static string GetComponentPath(string upgradeCode, string componentCode)
        {
            try
            {
                // Only the first related product (index 0) of the upgrade code is used.
                var productCode = _GetProductCode(upgradeCode);
                if (!IsEmpty(productCode)) { return _GetComponentPath(productCode, componentCode); }
            }
            catch
            {
                // Any failure in the MSI calls is reported as an empty path instead of an
                // exception.
                return string.Empty;
            }
            return string.Empty;
        }

        private static string _GetComponentPath(string product, string component)
        {
            // The buffer size is given in characters and passed by reference, as
            // MsiGetComponentPath requires.
            var length = 1024;
            var stringBuilder = new StringBuilder(1024);
            MsiGetComponentPath(product, component, stringBuilder, ref length);
            return stringBuilder.ToString();
        }

        private static string _GetProductCode(string upgradeCode)
        {
            var stringBuilder = new StringBuilder(1024);
            // A non-zero return code, including when no product is found, gives an empty string.
            if (MsiEnumRelatedProducts(upgradeCode, 0, 0, stringBuilder) != 0) return string.Empty;
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Заменяет запрещенные в PATH символы на '-'
        /// </summary>
        public static string ReplaceInvalidPathChars(string pathPart)
        {
            // "::" is replaced before the per-character pass, so a pair becomes a single '-'.
            pathPart = pathPart.Replace("::", "-");

            return Path.GetInvalidFileNameChars().Aggregate(pathPart,
                (current, invalidChar) => current.Replace(invalidChar, '-'));
        }

        /// <summary>
        /// Преобразует строку в Guid, возвращает код результата (HRESULT)
        /// </summary>
        [DllImport("ole32.dll", ExactSpelling = true, CharSet = CharSet.Unicode)]
        public static extern int CLSIDFromString(string sz, out Guid clsid);

        /// <summary>
        /// Преобразует строку в Guid, возвращает false, если строка не содержит идентификатор
        /// </summary>
        public static bool TryParseGuid(string id, out Guid value)
        {
            // Null or empty input is rejected without calling ole32.
            if (string.IsNullOrEmpty(id))
            {
                value = Guid.Empty;
                return false;
            }

            // CLSIDFromString returns an HRESULT; non-negative values mean success. On failure,
            // value is reset to Guid.Empty.
            if (CLSIDFromString(id, out value) >= 0)
            {
                return true;
            }

            value = Guid.Empty;
            return false;
        }
    }
}
