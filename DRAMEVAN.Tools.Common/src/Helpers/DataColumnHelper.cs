/*
 * Builds and adjusts the column schema of one DataTable held from construction. The Add overloads
 * create a column whose CLR type comes from ColumnTypeMap for a given DbType. They chain to one
 * another, each layer setting one more property: AllowDBNull, MaxLength, Caption, or the extended
 * properties "Format" and "Hidden". The Set overloads change existing columns found by name, and
 * when the name is absent they change nothing and return null. SetColumnProperties copies these
 * settings from a template table, then rebinds the primary key by column name through the static
 * SetPrimaryKey, which callers can also use on a table of their own.
 */
using System;
using System.Data;
using ColumnHidden = PELMEDOR.Tools.Common.Core.Helpers.ColumnHidden;

namespace DRAMEVAN.Tools.Common.Helpers
{
    public class DataColumnHelper
    {
        /// <summary>
        /// The table every instance method reads and changes; the static SetPrimaryKey overload
        /// works on its argument instead.
        /// </summary>
        private DataTable _dt;

        public DataColumnHelper(DataTable dt)
        {
            _dt = dt;
        }

        /// <summary>
        /// Assigns the given column objects as the key as they are; unlike the name-based
        /// overloads, nothing is looked up or checked here.
        /// </summary>
        public void SetPrimaryKey(params DataColumn[] keyColumns)
        {
            _dt.PrimaryKey = keyColumns;
        }

        /// <summary>
        /// Resolves the names against the wrapped table through the static overload, so a missing
        /// name throws.
        /// </summary>
        public void SetPrimaryKey(params string[] keyColumnNames)
        {
            SetPrimaryKey(_dt, keyColumnNames);
        }

        // The purpose of this method is to rebind the primary key on a DataTable instance (which is lost after serialization and deserialization)
        public static void SetPrimaryKey(DataTable dt, params string[] keyColumnNames)
        {
            // Names are resolved in order into an array of the same length, and PrimaryKey is
            // assigned only after every name is found, so a missing name throws and leaves the
            // existing key as it was. For example, ("Id", "Code") becomes a two-column key in that
            // order; an empty name list assigns an empty key array.
            DataColumn[] keyColumns = new DataColumn[keyColumnNames.Length];
            for (int i = 0; i < keyColumnNames.Length; i++)
            {
                if (dt.Columns.Contains(keyColumnNames[i]))
                {
                    keyColumns[i] = dt.Columns[keyColumnNames[i]];
                }
                else
                {
                    throw new Exception("Не найдена колонка таблицы '" + (keyColumnNames[i]) + "' таблицы " + dt.TableName);
                }
            }
            dt.PrimaryKey = keyColumns;
        }

        public DataColumn Add(string name, DbType type)
        {
            // Every Add overload ends here: ColumnTypeMap turns the DbType into a CLR type and the
            // column is appended to the table. A DbType the map lacks, such as DbType.Xml, yields
            // a null type from TypeOf.
            return _dt.Columns.Add(name, ColumnTypeMap.TypeOf(type));
        }

        public DataColumn Add(string name, DbType type, bool allowNulls)
        {
            // Each richer overload calls a simpler one and then sets one more property, so the
            // column is already in the table before its settings change.
            var res = Add(name, type);
            res.AllowDBNull = allowNulls;
            return res;
        }

        public DataColumn Add(string name, DbType type, int maxLen)
        {
            var res = Add(name, type);
            res.MaxLength = maxLen;
            return res;
        }

        public DataColumn Add(string name, DbType type, bool allowNulls, int maxLen)
        {
            var res = Add(name, type, allowNulls);
            res.MaxLength = maxLen;
            return res;
        }

        public DataColumn Add(string name, DbType type, string caption)
        {
            var res = Add(name, type);
            res.Caption = caption;
            return res;
        }

        public DataColumn Add(string name, DbType type, bool allowNulls, string caption)
        {
            var res = Add(name, type, allowNulls);
            res.Caption = caption;
            return res;
        }

        public DataColumn Add(string name, DbType type, int maxLen, string caption)
        {
            var res = Add(name, type, maxLen);
            res.Caption = caption;
            return res;
        }

        public DataColumn Add(string name, DbType type, bool allowNulls, int maxLen, string caption)
        {
            var res = Add(name, type, allowNulls, maxLen);
            res.Caption = caption;
            return res;
        }

        public DataColumn Add(string name, DbType type, string caption, string format)
        {
            var res = Add(name, type);
            res.Caption = caption;

            // The format text is stored under the "Format" key of ExtendedProperties, replacing
            // any value already there.
            if (res.ExtendedProperties.Contains("Format"))
                res.ExtendedProperties["Format"] = format;
            else
                res.ExtendedProperties.Add("Format", format);

            return res;
        }

        public DataColumn Add(string name, DbType type, bool allowNulls, string caption, string format)
        {
            var res = Add(name, type, allowNulls);
            res.Caption = caption;

            if (res.ExtendedProperties.Contains("Format"))
                res.ExtendedProperties["Format"] = format;
            else
                res.ExtendedProperties.Add("Format", format);

            return res;
        }

        public DataColumn Add(string name, DbType type, ColumnHidden hidden)
        {
            var res = Add(name, type);
            // Only ColumnHidden.True stores true, and any other value of the enum stores false, so
            // the "Hidden" key is always present after this call.
            if (res.ExtendedProperties.Contains("Hidden"))
                res.ExtendedProperties["Hidden"] = (hidden == ColumnHidden.True);
            else
                res.ExtendedProperties.Add("Hidden", (hidden == ColumnHidden.True));
            return res;
        }

        public DataColumn Add(string name, DbType type, bool allowNulls, ColumnHidden hidden)
        {
            // Hidden is applied first through the three-argument overload, then AllowDBNull.
            var res = Add(name, type, hidden);
            res.AllowDBNull = allowNulls;
            return res;
        }

        public void SetColumnProperties(DataTable dtTemplate)
        {
            // Template columns are matched by name, and one with no counterpart in this table is
            // skipped. Columns of this table that the template lacks keep their settings.
            for (int i = 0; i < dtTemplate.Columns.Count; i++)
            {
                DataColumn templateCol = dtTemplate.Columns[i];
                DataColumn col = _GetColumn(templateCol.ColumnName);

                if (col != null)
                {
                    col.AllowDBNull = templateCol.AllowDBNull;
                    col.MaxLength = templateCol.MaxLength;
                    col.Caption = templateCol.Caption;
                    // Hidden and Format are copied only when the template carries them; otherwise
                    // the target keeps its own values.
                    if (templateCol.ExtendedProperties.Contains("Hidden"))
                        col.ExtendedProperties["Hidden"] = templateCol.ExtendedProperties["Hidden"];
                    if (templateCol.ExtendedProperties.Contains("Format"))
                        col.ExtendedProperties["Format"] = templateCol.ExtendedProperties["Format"];
                }
            }

            // The key is rebuilt from names rather than from the template's column objects, so it
            // binds to this table's own columns. A template key of (Id, Code) becomes
            // SetPrimaryKey("Id", "Code"), which throws if either name is missing here; an empty
            // template key leaves this table's key untouched.
            if (dtTemplate.PrimaryKey.Length > 0)
            {
                string[] pkCols = new string[dtTemplate.PrimaryKey.Length];
                for (int i = 0; i < dtTemplate.PrimaryKey.Length; i++)
                    pkCols[i] = dtTemplate.PrimaryKey[i].ColumnName;

                SetPrimaryKey(pkCols);
            }
        }

        DataColumn _GetColumn(string name)
        {
            // Returns null for an absent name, which every Set overload takes as the signal to
            // change nothing.
            if (_dt.Columns.Contains(name))
                return _dt.Columns[name];

            return null;
        }

        public DataColumn Set(string name, bool allowNulls)
        {
            DataColumn res = _GetColumn(name);
            if (res != null)
                res.AllowDBNull = allowNulls;

            return res;
        }

        public DataColumn Set(string name, int maxLen)
        {
            DataColumn res = _GetColumn(name);
            if (res != null)
                res.MaxLength = maxLen;

            return res;
        }

        public DataColumn Set(string name, bool allowNulls, int maxLen)
        {
            // Chained Set overloads reuse the simpler lookup and continue only when it found the
            // column, so a missing name returns null with no property set.
            var res = Set(name, allowNulls);
            if (res != null)
                res.MaxLength = maxLen;

            return res;
        }


        public DataColumn Set(string name, string caption)
        {
            DataColumn res = _GetColumn(name);
            if (res != null)
                res.Caption = caption;

            return res;
        }

        public DataColumn Set(string name, bool allowNulls, string caption)
        {
            var res = Set(name, allowNulls);
            if (res != null)
                res.Caption = caption;

            return res;
        }

        public DataColumn Set(string name, int maxLen, string caption)
        {
            var res = Set(name, maxLen);
            if (res != null)
                res.Caption = caption;

            return res;
        }

        public DataColumn Set(string name, bool allowNulls, int maxLen, string caption)
        {
            var res = Set(name, allowNulls, maxLen);
            if (res != null)
                res.Caption = caption;

            return res;
        }

        public DataColumn Set(string name, string caption, string format)
        {
            DataColumn res = _GetColumn(name);
            if (res != null)
            {
                res.Caption = caption;

                // As in Add, Format replaces any stored value or is added when absent.
                if (res.ExtendedProperties.Contains("Format"))
                    res.ExtendedProperties["Format"] = format;
                else
                    res.ExtendedProperties.Add("Format", format);
            }

            return res;
        }

        public DataColumn Set(string name, bool allowNulls, string caption, string format)
        {
            var res = Set(name, allowNulls);
            if (res != null)
            {
                res.Caption = caption;

                if (res.ExtendedProperties.Contains("Format"))
                    res.ExtendedProperties["Format"] = format;
                else
                    res.ExtendedProperties.Add("Format", format);
            }

            return res;
        }

        public DataColumn Set(string name, ColumnHidden hidden)
        {
            DataColumn res = _GetColumn(name);
            if (res != null)
            {
                // Stores true only for ColumnHidden.True, the same rule Add uses.
                if (res.ExtendedProperties.Contains("Hidden"))
                    res.ExtendedProperties["Hidden"] = (hidden == ColumnHidden.True);
                else
                    res.ExtendedProperties.Add("Hidden", (hidden == ColumnHidden.True));
            }
            return res;
        }

        public DataColumn Set(string name, bool allowNulls, ColumnHidden hidden)
        {
            var res = Set(name, hidden);
            if (res != null)
                res.AllowDBNull = allowNulls;

            return res;
        }

        /// <summary>
        /// Maps DbType values to the CLR type a new DataColumn gets. Several DbTypes share a type:
        /// Date, DateTime and Time all become DateTime; Currency, Decimal and VarNumeric become
        /// decimal; the four string kinds become string.
        /// </summary>
        internal class ColumnTypeMap
        {
            /// <summary>
            /// Filled once in the static constructor and only read afterwards; keys are boxed
            /// DbType values, which match by value on lookup.
            /// </summary>
            private static readonly System.Collections.Hashtable Map;

            static ColumnTypeMap()
            {
                Map = new System.Collections.Hashtable();
                Map[DbType.AnsiString] = typeof(string);
                Map[DbType.Binary] = typeof(byte[]);
                Map[DbType.Byte] = typeof(byte);
                Map[DbType.Boolean] = typeof(bool);
                Map[DbType.Currency] = typeof(decimal);
                Map[DbType.Date] = typeof(DateTime);
                Map[DbType.DateTime] = typeof(DateTime);
                Map[DbType.Decimal] = typeof(decimal);
                Map[DbType.Double] = typeof(double);
                Map[DbType.Guid] = typeof(Guid);
                Map[DbType.Int16] = typeof(Int16);
                Map[DbType.Int32] = typeof(Int32);
                Map[DbType.Int64] = typeof(Int64);
                Map[DbType.Object] = typeof(object);
                Map[DbType.SByte] = typeof(SByte);
                Map[DbType.Single] = typeof(Single);
                Map[DbType.String] = typeof(string);
                Map[DbType.Time] = typeof(DateTime);
                Map[DbType.UInt16] = typeof(UInt16);
                Map[DbType.UInt32] = typeof(UInt32);
                Map[DbType.UInt64] = typeof(UInt64);
                Map[DbType.VarNumeric] = typeof(decimal);
                Map[DbType.AnsiStringFixedLength] = typeof(string);
                Map[DbType.StringFixedLength] = typeof(string);
            }

            public static Type TypeOf(DbType dbType)
            {
                // The Hashtable indexer returns null for a missing key, so an unmapped DbType
                // gives a null Type here rather than an exception.
                return (Type)Map[dbType];
            }
        }
    }
}
