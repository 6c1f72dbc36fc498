/*
 * Converts loosely typed values, such as database fields, to a target type, returning a
 * caller-given default instead of throwing. null and DBNull.Value give the default at once, and
 * conversion exceptions are caught and turned into the default too. The integer, date and boolean
 * methods try Convert with the current culture first and then with the invariant culture. The
 * decimal, double and float methods first try TryParse on strings in both cultures. The generic
 * methods either cast directly or use Convert.ChangeType. ToTimeSpan, ToString and ToByteArray use
 * their own single steps.
 */
using System;
using System.Globalization;

namespace RENMENO.Tools4.Common.Core.Helpers
{
    /// <summary>
    /// Безопасное преобразование типа object во что-то другое
    /// </summary>
    public static class SafeConvert
    {
        /// <summary>
        /// Безопасное преобразование типа object во что-то другое
        /// </summary>
        public static int ToInt32(object value, int defaultValue = 0)
        {
            if (value != null && value != DBNull.Value)
            {
                try
                {
                    // Convert.ToInt32 rounds fractional numbers to the nearest even integer, so
                    // 2.5 gives 2 and 3.5 gives 4. A string such as "2.5" throws FormatException,
                    // and so does the invariant retry, so the default is returned. Values out of
                    // range also give the default.
                    return Convert.ToInt32(value);
                }
                catch
                {
                    try
                    {
                        // For non-string values the provider has little effect, so this retry
                        // matters mainly for strings whose sign or digit format depends on
                        // culture.
                        return Convert.ToInt32(value, CultureInfo.InvariantCulture);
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
        /// Безопасное преобразование типа object во что-то другое
        /// </summary>
        public static long ToInt64(object value, long defaultValue = 0)
        {
            if (value != null && value != DBNull.Value)
            {
                try
                {
                    // The same two-step scheme as ToInt32, with the long range.
                    return Convert.ToInt64(value);
                }
                catch
                {
                    try
                    {
                        return Convert.ToInt64(value, CultureInfo.InvariantCulture);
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
        /// Безопасное преобразование типа object во что-то другое
        /// </summary>
        public static decimal ToDecimal(object value, decimal defaultValue = 0)
        {
            if (value != null && value != DBNull.Value)
            {
                try
                {
                    if (value is string)
                    {
                        decimal parsed;
                        // NumberStyles.Float allows a decimal point and exponent but no group
                        // separators. With a culture whose decimal separator is a comma, "1,5"
                        // parses to 1.5 in the first attempt, while "1.5" fails there and parses
                        // to 1.5 in the invariant attempt.
                        if (decimal.TryParse((string)value, NumberStyles.Float, CultureInfo.CurrentCulture, out parsed)
                            || decimal.TryParse((string)value, NumberStyles.Float, CultureInfo.InvariantCulture, out parsed))
                            return parsed;
                    }
                    // Non-string values, and strings both TryParse calls rejected, fall through to
                    // Convert, which parses strings with its own number style.
                    return Convert.ToDecimal(value);
                }
                catch
                {
                    try
                    {
                        return Convert.ToDecimal(value, CultureInfo.InvariantCulture);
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
        /// Безопасное преобразование типа object во что-то другое
        /// </summary>
        public static double ToDouble(object value, double defaultValue = 0)
        {
            if (value != null && value != DBNull.Value)
            {
                try
                {
                    if (value is string)
                    {
                        double parsed;
                        // The same culture-then-invariant string parsing as ToDecimal, producing a
                        // double.
                        if (double.TryParse((string)value, NumberStyles.Float, CultureInfo.CurrentCulture, out parsed)
                            || double.TryParse((string)value, NumberStyles.Float, CultureInfo.InvariantCulture, out parsed))
                            return parsed;
                    }
                    // Non-string values and strings both TryParse calls rejected fall through to
                    // Convert, the same as in ToDecimal.
                    return Convert.ToDouble(value);
                }
                catch
                {
                    try
                    {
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
        /// Безопасное преобразование типа object во что-то другое
        /// </summary>
        public static float ToSingle(object value, float defaultValue = 0)
        {
            if (value != null && value != DBNull.Value)
            {
                try
                {
                    if (value is string)
                    {
                        float parsed;
                        // The same scheme again for float. Values beyond the float range parse as
                        // infinity in the TryParse steps.
                        if (float.TryParse((string)value, NumberStyles.Float, CultureInfo.CurrentCulture, out parsed)
                            || float.TryParse((string)value, NumberStyles.Float, CultureInfo.InvariantCulture, out parsed))
                            return parsed;
                    }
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
        /// Безопасное преобразование типа object во что-то другое
        /// </summary>
        public static DateTime ToDateTime(object value)
        {
            // The default is default(DateTime), which equals DateTime.MinValue, the value
            // Utils.IsEmpty(DateTime) treats as empty.
            return ToDateTime(value, default(DateTime));
        }

        /// <summary>
        /// Безопасное преобразование типа object во что-то другое
        /// </summary>
        public static DateTime ToDateTime(object value, DateTime defaultValue)
        {
            if (value != null && value != DBNull.Value)
            {
                try
                {
                    // A string is read first in the current culture's date format and, if that
                    // fails, in the invariant format. A boxed DateTime is returned unchanged.
                    return Convert.ToDateTime(value);
                }
                catch
                {
                    try
                    {
                        return Convert.ToDateTime(value, CultureInfo.InvariantCulture);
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
        /// Безопасное преобразование типа object во что-то другое
        /// </summary>
        public static TimeSpan ToTimeSpan(object value)
        {
            // A failed conversion gives TimeSpan.Zero here, not TimeSpan.MinValue, which is what
            // Utils.IsEmpty(TimeSpan) checks for.
            return ToTimeSpan(value, TimeSpan.Zero);
        }

        /// <summary>
        /// Безопасное преобразование типа object во что-то другое
        /// </summary>
        public static TimeSpan ToTimeSpan(object value, TimeSpan defaultValue)
        {
            if (value != null && value != DBNull.Value)
            {
                if (value is string)
                {
                    try
                    {
                        // TimeSpan.Parse accepts the usual d.hh:mm:ss.fff form, so "01:30:00"
                        // gives one hour thirty minutes.
                        return TimeSpan.Parse((string)value);
                    }
                    catch { }
                }
                else
                {
                    try
                    {
                        // Only a boxed TimeSpan unboxes. Other types, such as a tick count stored
                        // as long, fail the cast and give the default, since there is no Convert
                        // step here.
                        return (TimeSpan)value;
                    }
                    catch { }
                }
            }
            return defaultValue;
        }

        /// <summary>
        /// Безопасное преобразование типа object во что-то другое
        /// </summary>
        public static string ToString(object value, string defaultValue = "")
        {
            if (value != null && value != DBNull.Value)
            {
                try
                {
                    // An exception thrown by an overridden ToString is caught and replaced with
                    // the default.
                    return value.ToString();
                }
                catch
                {
                    return defaultValue;
                }
            }
            return defaultValue;
        }

        /// <summary>
        /// Безопасное преобразование типа object во что-то другое
        /// </summary>
        public static byte[] ToByteArray(object value)
        {
            if (value != null && value != DBNull.Value)
            {
                try
                {
                    // Only a byte[] passes the cast, and the same array instance is returned, not
                    // a copy. Any other type gives null.
                    return (byte[])value;
                }
                catch
                {
                    return null;
                }
            }
            return null;
        }

        /// <summary>
        /// Безопасное преобразование типа object во что-то другое
        /// </summary>
        public static bool ToBoolean(object value, bool defaultValue = false)
        {
            if (value != null && value != DBNull.Value)
            {
                try
                {
                    // Convert.ToBoolean accepts "True" or "False" in any letter case and treats
                    // non-zero numbers as true. The string "1" throws in both attempts and gives
                    // the default.
                    return Convert.ToBoolean(value);
                }
                catch
                {
                    try
                    {
                        return Convert.ToBoolean(value, CultureInfo.InvariantCulture);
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
        ///  Безопасное преобразование типа object во что-то другое
        /// </summary>
        public static Type ToObject<Type>(object value)
        {
            // The type parameter is named Type, so inside these methods Type means the generic
            // argument, not System.Type.
            return ToObject(value, default(Type));
        }

        /// <summary>
        /// Безопасное преобразование типа object во что-то другое
        /// </summary>
        public static Type ToObject<Type>(object value, Type defaultValue)
        {
            if (value != null && value != DBNull.Value)
            {
                if (value is Type)
                {
                    // A value that is already of the target type, including a derived type, is
                    // returned without conversion.
                    return (Type)value;
                }
                else
                {
                    try
                    {
                        // ChangeType works only through IConvertible, so a target it cannot reach,
                        // such as an enum or a Nullable type, throws here and the default is
                        // returned.
                        return (Type)Convert.ChangeType(value, typeof(Type));
                    }
                    catch
                    {
                    }
                }
            }
            return defaultValue;
        }

        /// <summary>
        /// Безопасное преобразование типа object во что-то другое в Nullable-тип
        /// </summary>
        public static Nullable<T> ToNullable<T>(object value)
            where T : struct
        {
            if (value != null && value != DBNull.Value)
            {
                try
                {
                    // Conversion is to T itself and the result is then wrapped, which is why this
                    // works where ChangeType to Nullable<T> would not.
                    return new Nullable<T>((T)Convert.ChangeType(value, typeof(T)));
                }
                catch
                {
                }
            }
            // Both null input and a failed conversion give a Nullable without a value, so the
            // caller cannot tell the two cases apart.
            return default(Nullable<T>);
        }

        /// <summary>
        /// Безопасное преобразование типа object во что-то другое в Nullable-тип
        /// </summary>
        public static Nullable<T> ToNullable<T>(object value, T defaultValue)
            where T : struct
        {
            if (value != null && value != DBNull.Value)
            {
                try
                {
                    // Unlike the overload above, this one never returns an empty Nullable: null,
                    // DBNull and failed conversions all give defaultValue wrapped.
                    return new Nullable<T>((T)Convert.ChangeType(value, typeof(T)));
                }
                catch
                {
                    return new Nullable<T>(defaultValue);
                }
            }
            return new Nullable<T>(defaultValue);
        }
    }
}
