/*
 * Holds the text, type, timeout and parameters of one MS SQL Server command and hands itself to
 * its connection to run, so the connection's thread and cancellation checks apply to every
 * execution.
 */
using System;
using System.Data;

namespace PELMEDOR.Tools.Common.DataSource.MssClient
{
    /// <summary>
    /// Команда MS SQL Server; выполняется соединением, к которому относится.
    /// </summary>
    public class MssCommand : IDisposable
    {
        /// <summary>
        /// Время выполнения команды по умолчанию, с.
        /// </summary>
        public const int DefaultCommandTimeout = 30;

        public MssCommand(MssConnection connection, string commandText = "", CommandType commandType = CommandType.StoredProcedure)
        {
            Connection = connection;
            CommandText = commandText;
            CommandType = commandType;
        }

        /// <summary>
        /// Reads Connection from the transaction, so a null transaction fails here; the command
        /// then runs on that transaction's connection.
        /// </summary>
        public MssCommand(MssTransaction transaction, string commandText = "", CommandType commandType = CommandType.StoredProcedure)
            : this(transaction.Connection, commandText, commandType)
        {
            Transaction = transaction;
        }

        public MssConnection Connection { get; private set; }
        public MssTransaction Transaction { get; private set; }
        public string CommandText { get; set; }
        public CommandType CommandType { get; set; }
        public int CommandTimeout { get; set; } = DefaultCommandTimeout;
        public MssParameterCollection Parameters { get; } = new MssParameterCollection();

        public int ExecuteNonQuery()
        {
            return Connection.ExecuteNonQuery(this);
        }

        /// <summary>
        /// Releases nothing; it exists so a command can sit in a using block.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
