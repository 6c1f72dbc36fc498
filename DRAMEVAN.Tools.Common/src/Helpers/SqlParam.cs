/*
 * Converts values to DBNull.Value when they equal a null marker, so they can be passed as database
 * parameters. The int and decimal forms treat zero as the marker by default, and the DateTime form
 * uses DateTime.MinValue. The byte[] form treats both null and an empty array as null. Any other
 * value is returned boxed as object.
 */
using System;

namespace DRAMEVAN.Tools.Common.Helpers
{
    public class SqlParam
    {
        public static object NullIf(object value)
        {
            if (value != null)
                return value;

            return DBNull.Value;
        }

        public static object NullIf(int value, int nullValue)
        {
            if (value != nullValue)
                return value;

            return DBNull.Value;
        }

        public static object NullIf(int value)
        {
            return NullIf(value, 0);
        }

        public static object NullIf(string value, string nullValue)
        {
            // String equality compares contents, and a null value equals a null marker, so
            // NullIf(s, null) yields DBNull.Value when s is null.
            if (value != nullValue)
                return value;

            return DBNull.Value;
        }

        public static object NullIf(string value)
        {
            if (!Utils.IsEmpty(value))
                return value;

            return DBNull.Value;
        }

        public static object NullIf(DateTime value, DateTime nullValue)
        {
            if (value != nullValue)
                return value;

            return DBNull.Value;
        }

        public static object NullIf(DateTime value)
        {
            return NullIf(value, DateTime.MinValue);
        }

        public static object NullIf(decimal value, decimal nullValue)
        {
            if (value != nullValue)
                return value;

            return DBNull.Value;
        }

        public static object NullIf(decimal value)
        {
            return NullIf(value, decimal.Zero);
        }

        public static object NullIf(byte[] value)
        {
            if ((value != null) && (value.Length > 0))
                return value;

            return DBNull.Value;
        }
    }
}
