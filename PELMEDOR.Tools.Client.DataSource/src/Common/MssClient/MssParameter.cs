/*
 * Describes MS SQL Server command parameters and keeps them in a list that commands carry to their
 * connection, with name lookups ignoring case.
 */
using System;
using System.Collections.ObjectModel;
using System.Data;

namespace PELMEDOR.Tools.Common.DataSource.MssClient
{
    /// <summary>
    /// Параметр команды MS SQL Server.
    /// </summary>
    public class MssParameter
    {
        public MssParameter(string parameterName, SqlDbType sqlDbType)
        {
            ParameterName = parameterName;
            SqlDbType = sqlDbType;
            // New parameters are input-only, with Size 0 and a null Value, so HasValue starts
            // false.
            Direction = ParameterDirection.Input;
        }

        public string ParameterName { get; set; }
        public SqlDbType SqlDbType { get; set; }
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
    /// Параметры команды MS SQL Server; поиск по имени без учёта регистра.
    /// </summary>
    public class MssParameterCollection : Collection<MssParameter>
    {
        public MssParameter Add(string parameterName, SqlDbType sqlDbType)
        {
            var parameter = new MssParameter(parameterName, sqlDbType);
            Add(parameter);
            return parameter;
        }

        public bool Contains(string parameterName)
        {
            return IndexOf(parameterName) >= 0;
        }

        public int IndexOf(string parameterName)
        {
            for (int i = 0; i < Count; i++)
            {
                if (string.Equals(this[i].ParameterName, parameterName, StringComparison.OrdinalIgnoreCase))
                    return i;
            }
            return -1;
        }

        public MssParameter this[string parameterName]
        {
            get
            {
                int index = IndexOf(parameterName);
                // Throws instead of returning null; call Contains first when a parameter may be
                // absent.
                if (index < 0)
                    throw new IndexOutOfRangeException(string.Format("Параметр '{0}' не найден.", parameterName));
                return this[index];
            }
        }
    }
}
