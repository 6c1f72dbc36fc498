/*
 * Holds the text, type, timeout and parameters of one Oracle command and passes itself to its
 * connection to execute, so that connection's thread and cancellation checks run before each
 * execution.
 */
using System;
using System.Data;

namespace PELMEDOR.Tools.Common.DataSource.Oracle
{
    /// <summary>
    /// Команда Oracle; выполняется соединением, к которому относится.
    /// </summary>
    public class OraCommand : IDisposable
    {
        /// <summary>
        /// Время выполнения команды по умолчанию, с.
        /// </summary>
        public const int DefaultCommandTimeout = 30;

        public OraCommand(OraConnection connection, string commandText = "", CommandType commandType = CommandType.StoredProcedure)
        {
            Connection = connection;
            CommandText = commandText;
            CommandType = commandType;
        }

        /// <summary>
        /// Reads Connection from the transaction, so a null transaction fails here; the command
        /// runs on that transaction's connection.
        /// </summary>
        public OraCommand(OraTransaction transaction, string commandText = "", CommandType commandType = CommandType.StoredProcedure)
            : this(transaction.Connection, commandText, commandType)
        {
            Transaction = transaction;
        }

        public OraConnection Connection { get; private set; }
        public OraTransaction Transaction { get; private set; }
        public string CommandText { get; set; }
        public CommandType CommandType { get; set; }
        public int CommandTimeout { get; set; } = DefaultCommandTimeout;
        public OraParameterCollection Parameters { get; } = new OraParameterCollection();

        public int ExecuteNonQuery()
        {
            return Connection.ExecuteNonQuery(this);
        }

        /// <summary>
        /// Releases nothing; it exists so commands can sit in using blocks, as OraBulkCommand does.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
