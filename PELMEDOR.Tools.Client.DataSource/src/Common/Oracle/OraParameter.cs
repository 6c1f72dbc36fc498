/*
 * Describes Oracle command parameters and keeps them in a list, searched by name regardless of
 * case, that commands and bulk calls carry to their connection.
 */
using System;
using System.Collections.ObjectModel;
using System.Data;

namespace PELMEDOR.Tools.Common.DataSource.Oracle
{
    /// <summary>
    /// Параметр команды Oracle.
    /// </summary>
    public class OraParameter
    {
        public OraParameter(string parameterName, OraDbType oraDbType)
        {
            ParameterName = parameterName;
            OraDbType = oraDbType;
            // Starts as input with Size 0 and a null Value, so HasValue is false until a value is
            // set.
            Direction = ParameterDirection.Input;
        }

        public string ParameterName { get; set; }
        public OraDbType OraDbType { get; set; }
        public ParameterDirection Direction { get; set; }
        public int Size { get; set; }
        public object Value { get; set; }

        /// <summary>
        /// Значение задано: не null и не DBNull.
        /// </summary>
        public bool HasValue
        {
            get { return Value != null && !(Value is DBNull); }
        }
    }

    /// <summary>
    /// Параметры команды Oracle; поиск по имени без учёта регистра.
    /// </summary>
    public class OraParameterCollection : Collection<OraParameter>
    {
        public OraParameter Add(string parameterName, OraDbType oraDbType)
        {
            var parameter = new OraParameter(parameterName, oraDbType);
            Add(parameter);
            return parameter;
        }

        public bool Contains(string parameterName)
        {
            return IndexOf(parameterName) >= 0;
        }

        /// <summary>
        /// Scans in order with ordinal case-insensitive comparison, so "p_Id" finds "P_ID"; Add
        /// allows duplicate names and the first match wins; -1 means absent.
        /// </summary>
        public int IndexOf(string parameterName)
        {
            for (int i = 0; i < Count; i++)
            {
                if (string.Equals(this[i].ParameterName, parameterName, StringComparison.OrdinalIgnoreCase))
                    return i;
            }
            return -1;
        }

        public OraParameter this[string parameterName]
        {
            get
            {
                int index = IndexOf(parameterName);
                // Throws rather than returning null; check Contains first when the name may be
                // missing.
                if (index < 0)
                    throw new IndexOutOfRangeException(string.Format("Параметр '{0}' не найден.", parameterName));
                return this[index];
            }
        }
    }
}
