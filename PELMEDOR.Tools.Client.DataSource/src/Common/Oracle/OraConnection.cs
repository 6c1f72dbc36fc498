/*
 * Base class for Oracle connections: its methods keep a fixed order of checks and then call
 * abstract Internal* methods supplied by derived classes. OraCommand, OraDataAdapter and
 * OraTransaction all come back here to run, so each execution checks the calling thread, when that
 * check is enabled, and then whether the connection was cancelled. Only cancellation is meant to
 * come from another thread, and it reaches the executing thread through a volatile flag.
 */
using System;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Threading;

namespace PELMEDOR.Tools.Common.DataSource.Oracle
{
    /// <summary>
    /// Соединение с БД Oracle. Порядок работы общий, а исполнение команд - в наследниках (Internal*).
    /// Отменённая команда прерывается исключением OraException с кодом 1013.
    /// </summary>
    public abstract class OraConnection : IDisposable
    {
        private readonly bool _denyCrossThreadCalls;
        /// <summary>
        /// Set by the field initializer, so the thread that constructs the connection owns it.
        /// </summary>
        private readonly int _ownerThreadId = Thread.CurrentThread.ManagedThreadId;
        /// <summary>
        /// Volatile since another thread sets it in CancelCurrentCommand while the owner reads it
        /// before each command; nothing in this class resets it.
        /// </summary>
        private volatile bool _isCommandCancelled;

        /// <summary>
        /// Leaves the thread check off, so any thread may use the connection.
        /// </summary>
        protected OraConnection()
        {
        }

        /// <param name="denyCrossThreadCalls">Запрещать ли использовать из разных потоков (кроме отмены команды).</param>
        protected OraConnection(bool denyCrossThreadCalls)
        {
            _denyCrossThreadCalls = denyCrossThreadCalls;
        }

        public abstract ConnectionState State { get; }

        protected abstract void InternalOpen();
        protected abstract OraTransaction InternalBeginTransaction(IsolationLevel isolationLevel);
        protected abstract void InternalCommit();
        protected abstract void InternalRollback();
        protected abstract int InternalExecuteNonQuery(OraCommand command);
        protected abstract int InternalFill(OraCommand command, DataSet dataSet);
        protected abstract int InternalFill(OraCommand command, DataTable dataTable);
        protected abstract DbDataReader InternalExecuteReader(OraCommand command);
        protected abstract void InternalCancelCurrentCommand();
        protected abstract Stream InternalCreateLobStream();

        public void Open()
        {
            _CheckThread();
            InternalOpen();
        }

        public OraTransaction BeginTransaction()
        {
            _CheckThread();
            // Transactions begun here are always ReadCommitted.
            return InternalBeginTransaction(IsolationLevel.ReadCommitted);
        }

        /// <summary>
        /// Lets InternalBeginTransaction implementations build a transaction tied to this
        /// connection.
        /// </summary>
        protected OraTransaction CreateTransaction(IsolationLevel isolationLevel)
        {
            return new OraTransaction(this, isolationLevel);
        }

        internal void CommitTransaction(OraTransaction transaction)
        {
            _CheckThread();
            InternalCommit();
        }

        internal void RollbackTransaction(OraTransaction transaction)
        {
            // Unlike commit, no thread check, so a rollback from Dispose on another thread still
            // reaches InternalRollback.
            InternalRollback();
        }

        internal int ExecuteNonQuery(OraCommand command)
        {
            _CheckThread();
            // Runs after the thread check and before the server call, so a command issued after
            // cancellation throws OraException 1013 without executing.
            ThrowIfCommandCancelled();
            return InternalExecuteNonQuery(command);
        }

        internal int Fill(OraCommand command, DataSet dataSet)
        {
            _CheckThread();
            ThrowIfCommandCancelled();
            return InternalFill(command, dataSet);
        }

        internal int Fill(OraCommand command, DataTable dataTable)
        {
            _CheckThread();
            ThrowIfCommandCancelled();
            return InternalFill(command, dataTable);
        }

        /// <summary>
        /// Прерывает текущую команду; может вызываться из любого потока. После отмены команды этого
        /// соединения прерываются.
        /// </summary>
        public void CancelCurrentCommand()
        {
            // Raised before the driver cancel, so a command that starts in the meantime is still
            // rejected.
            _isCommandCancelled = true;
            InternalCancelCurrentCommand();
        }

        protected void ThrowIfCommandCancelled()
        {
            if (_isCommandCancelled)
                throw new OraException(OraException.UserRequestedCancelCode, "ORA-01013: user requested cancel of current operation", null);
        }

        public virtual void Dispose()
        {
        }

        private void _CheckThread()
        {
            if (_denyCrossThreadCalls && Thread.CurrentThread.ManagedThreadId != _ownerThreadId)
                throw new InvalidOperationException("Соединение используется из другого потока.");
        }
    }
}
