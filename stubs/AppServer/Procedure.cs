// Stand-in for the application server's stored procedures: a command's XML (as RemoteOraConnection writes it)
// run against SQLite. A stored procedure's SQL comes from the seed's app_procedures; a Text command runs its own
// text. Input parameters bind by name (:name); the output parameters take the result sets in their order, a
// cursor all the rows of one (a table of the DataSet), any other output the first value of one.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Xml;
using Microsoft.Data.Sqlite;
using PELMEDOR.Tools.Common.Core.Helpers;

namespace PELMEDOR.AppServer.Stub
{
    internal static class Procedure
    {
        internal sealed class Result
        {
            public readonly XmlDocument OutParameters = new XmlDocument();
            public readonly DataSet DataSet = new DataSet();
            public readonly Dictionary<string, byte[]> Blobs = new Dictionary<string, byte[]>();
        }

        public static Result Run(SqliteConnection cn, SqliteTransaction tn, SafeXmlNode command, Dictionary<string, byte[]> blobs)
        {
            var text = command.ToString("./@CommandText", "");
            var sql = text;
            if (command.ToString("./@CommandType", "") == CommandType.StoredProcedure.ToString())
            {
                using (var find = cn.CreateCommand())
                {
                    find.Transaction = tn;
                    find.CommandText = "SELECT sql FROM app_procedures WHERE name = :name";
                    find.Parameters.AddWithValue(":name", text);
                    sql = find.ExecuteScalar() as string;
                }
                if (sql == null)
                    throw new InvalidOperationException(string.Format("Процедура {0} не найдена.", text));
            }

            var result = new Result();
            var outCommand = result.OutParameters.AppendChild(result.OutParameters.CreateElement("DramevanDataWarehouse"))
                .AppendChild(result.OutParameters.CreateElement("Command"));
            var outputs = new List<SafeXmlNode>();
            using (var cm = cn.CreateCommand())
            {
                cm.Transaction = tn;
                cm.CommandText = sql;
                foreach (XmlNode node in command.Node.SelectNodes("./Parameter"))
                {
                    var parameter = new SafeXmlNode(node);
                    var direction = parameter.ToString("./@Direction", ParameterDirection.Input.ToString());
                    if (direction != ParameterDirection.Input.ToString())
                        outputs.Add(parameter);
                    if (direction == ParameterDirection.Input.ToString() || direction == ParameterDirection.InputOutput.ToString())
                        cm.Parameters.AddWithValue(":" + parameter.ToString("./@Name", ""), _Value(parameter, blobs));
                }

                using (var rd = cm.ExecuteReader())
                {
                    var next = 0;
                    do
                    {
                        if (rd.FieldCount == 0 || next >= outputs.Count)
                            continue;
                        var output = outputs[next++];
                        // OraDbType names each of Cursor and Integer twice (RefCursor, Int32): either name comes.
                        if (output.ToString("./@Type", "").EndsWith("Cursor"))
                            result.DataSet.Tables.Add(_Table(rd, result.DataSet.Tables.Count));
                        else
                            _SetOutput(outCommand, output, rd.Read() ? rd.GetValue(0) : DBNull.Value, result.Blobs);
                    } while (rd.NextResult());
                }
            }
            // Rows as they are, without versions (as a reader gives them).
            result.DataSet.AcceptChanges();
            return result;
        }

        /// <summary>An input value, from the text RemoteOraConnection writes for its type (XmlConvert), or its blob.</summary>
        static object _Value(SafeXmlNode parameter, Dictionary<string, byte[]> blobs)
        {
            byte[] blob;
            if (blobs.TryGetValue(parameter.ToString("./@Name", ""), out blob))
                return blob;
            var value = parameter.ToString("./@Value", null);
            if (value == null)
                return DBNull.Value;
            switch (parameter.ToString("./@Type", ""))
            {
                case "Number":
                case "Integer":
                case "Int32":
                case "IntervalYM":
                    var number = XmlConvert.ToDecimal(value);
                    return number == decimal.Truncate(number) ? (object)(long)number : (double)number;
                case "Double":
                case "Float":
                    return XmlConvert.ToDouble(value);
                case "Boolean":
                    return XmlConvert.ToBoolean(value) ? 1L : 0L;
                case "Date":
                case "TimeStamp":
                case "TimeStampLTZ":
                case "TimeStampTZ":
                    return XmlConvert.ToDateTime(value, XmlDateTimeSerializationMode.Unspecified);
                default:
                    return value;
            }
        }

        /// <summary>The rows of one result set; a column takes the type of its values (REAL over INTEGER where both come).</summary>
        static DataTable _Table(SqliteDataReader rd, int index)
        {
            var rows = new List<object[]>();
            while (rd.Read())
            {
                var values = new object[rd.FieldCount];
                rd.GetValues(values);
                rows.Add(values);
            }
            var table = new DataTable(index > 0 ? "Table" + index : "Table");
            for (var i = 0; i < rd.FieldCount; i++)
            {
                var values = rows.Select(r => r[i]).Where(v => !(v is DBNull)).ToList();
                var type = values.Any(v => v is double) ? typeof(double) : values.Select(v => v.GetType()).FirstOrDefault() ?? typeof(string);
                table.Columns.Add(rd.GetName(i), type);
            }
            foreach (var row in rows)
                table.Rows.Add(row);
            return table;
        }

        /// <summary>An output value, written as RemoteOraConnection reads it for its type; a binary one goes as a blob.</summary>
        static void _SetOutput(XmlNode outCommand, SafeXmlNode output, object value, Dictionary<string, byte[]> blobs)
        {
            var name = output.ToString("./@Name", "");
            var type = output.ToString("./@Type", "");
            if (type == "Blob" || type == "BFile" || type == "LongRaw" || type == "Raw")
                blobs[name] = value as byte[] ?? (value is DBNull ? new byte[0] : Encoding.UTF8.GetBytes(Convert.ToString(value, CultureInfo.InvariantCulture)));
            var parameter = new SafeXmlNode(outCommand.AppendChild(outCommand.OwnerDocument.CreateElement("Parameter")));
            parameter.AddAttribute("Name", name);
            if (value is DBNull || blobs.ContainsKey(name))
                return;
            var culture = CultureInfo.InvariantCulture;
            switch (type)
            {
                case "Number":
                    parameter.AddAttribute("Value", Convert.ToDecimal(value, culture));
                    break;
                case "Integer":
                case "Int32":
                    parameter.AddAttribute("Value", Convert.ToInt32(value, culture));
                    break;
                case "IntervalYM":
                    parameter.AddAttribute("Value", Convert.ToInt64(value, culture));
                    break;
                case "Double":
                    parameter.AddAttribute("Value", Convert.ToDouble(value, culture));
                    break;
                case "Float":
                    parameter.AddAttribute("Value", Convert.ToSingle(value, culture));
                    break;
                case "Boolean":
                    parameter.AddAttribute("Value", Convert.ToBoolean(value, culture));
                    break;
                case "Date":
                case "TimeStamp":
                case "TimeStampLTZ":
                case "TimeStampTZ":
                    parameter.AddAttribute("Value", Convert.ToDateTime(value, culture));
                    break;
                default:
                    parameter.AddAttribute("Value", Convert.ToString(value, culture));
                    break;
            }
        }
    }
}
