/*
 * Base class for MS SQL Server connections: public and internal methods keep a fixed order of
 * checks and then call abstract Internal* methods that derived classes implement. Commands and
 * transactions route back through this class, so each execution first checks the calling thread,
 * when that check is enabled, and then a cancellation flag. Cancellation is the one operation
 * meant to come from another thread, and it reaches the executing thread through a volatile flag.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Threading;

namespace PELMEDOR.Tools.Common.DataSource.MssClient
{
    /// <summary>
    /// Соединение с БД MS SQL Server. Порядок работы общий, а исполнение команд - в наследниках (Internal*).
    /// Отменённая команда прерывается исключением MssException.
    /// </summary>
    public abstract class MssConnection : IDisposable
    {
        private readonly bool _denyCrossThreadCalls;
        /// <summary>
        /// Set by the field initializer, so the thread that constructs the connection becomes its
        /// owner.
        /// </summary>
        private readonly int _ownerThreadId = Thread.CurrentThread.ManagedThreadId;
        /// <summary>
        /// Volatile because CancelCurrentCommand writes it from another thread while the owner
        /// thread reads it before each command; this class only ever sets it to true.
        /// </summary>
        private volatile bool _isCommandCancelled;

        /// <summary>
        /// With this constructor cross-thread use is allowed and _CheckThread never throws.
        /// </summary>
        protected MssConnection()
        {
        }

        /// <param name="denyCrossThreadCalls">Запрещать ли использовать из разных потоков (кроме отмены команды).</param>
        protected MssConnection(bool denyCrossThreadCalls)
        {
            _denyCrossThreadCalls = denyCrossThreadCalls;
        }

        public abstract ConnectionState State { get; }

        protected abstract void InternalOpen();
        protected abstract MssTransaction InternalBeginTransaction(IsolationLevel isolationLevel);
        protected abstract void InternalCommit();
        protected abstract void InternalRollback();
        protected abstract int InternalExecuteNonQuery(MssCommand command);
        protected abstract int InternalFill(MssCommand command, DataSet dataSet);
        protected abstract int InternalFill(MssCommand command, DataTable dataTable);
        protected abstract DbDataReader InternalExecuteReader(MssCommand command);
        protected abstract void InternalCancelCurrentCommand();

        public void Open()
        {
            _CheckThread();
            InternalOpen();
        }

        public MssTransaction BeginTransaction()
        {
            _CheckThread();
            // Transactions begun here always use ReadCommitted.
            return InternalBeginTransaction(IsolationLevel.ReadCommitted);
        }

        /// <summary>
        /// Helper for InternalBeginTransaction implementations to build a transaction bound to this
        /// connection.
        /// </summary>
        protected MssTransaction CreateTransaction(IsolationLevel isolationLevel)
        {
            return new MssTransaction(this, isolationLevel);
        }

        internal void CommitTransaction(MssTransaction transaction)
        {
            _CheckThread();
            InternalCommit();
        }

        internal void RollbackTransaction(MssTransaction transaction)
        {
            // Unlike commit, rollback skips the thread check, so a transaction rolled back or
            // disposed on another thread still reaches InternalRollback.
            InternalRollback();
        }

        internal int ExecuteNonQuery(MssCommand command)
        {
            _CheckThread();
            // Checked after the thread test and before the server call, so a command issued after
            // cancellation throws MssException 3980 without running.
            ThrowIfCommandCancelled();
            return InternalExecuteNonQuery(command);
        }

        internal int Fill(MssCommand command, DataSet dataSet)
        {
            _CheckThread();
            ThrowIfCommandCancelled();
            return InternalFill(command, dataSet);
        }

        internal int Fill(MssCommand command, DataTable dataTable)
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
            // The flag is raised before the driver cancel, so a command that starts in between is
            // still rejected.
            _isCommandCancelled = true;
            InternalCancelCurrentCommand();
        }

        protected void ThrowIfCommandCancelled()
        {
            if (_isCommandCancelled)
                throw new MssException(MssException.UserRequestedCancelCode, "Операция прервана пользователем.", null);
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
