/*
 * Records whether an Oracle transaction is still open and passes commit and rollback to its
 * connection; Dispose rolls back one left unfinished.
 */
using System;
using System.Data;

namespace PELMEDOR.Tools.Common.DataSource.Oracle
{
    /// <summary>
    /// Транзакция соединения Oracle; незавершённая транзакция откатывается при освобождении.
    /// </summary>
    public class OraTransaction : IDisposable
    {
        private bool _isActive = true;

        public OraTransaction(OraConnection connection, IsolationLevel isolationLevel)
        {
            Connection = connection;
            IsolationLevel = isolationLevel;
        }

        public OraConnection Connection { get; private set; }
        public IsolationLevel IsolationLevel { get; private set; }

        public void Commit()
        {
            _CheckActive();
            Connection.CommitTransaction(this);
            // Set only after the commit returns, so a failed commit keeps the transaction active
            // for Dispose to roll back.
            _isActive = false;
        }

        public void Rollback()
        {
            _CheckActive();
            // Set before the rollback call, so Dispose does not repeat a rollback that threw.
            _isActive = false;
            Connection.RollbackTransaction(this);
        }

        public void Dispose()
        {
            if (_isActive)
                Rollback();
        }

        private void _CheckActive()
        {
            if (!_isActive)
                throw new InvalidOperationException("Транзакция уже завершена.");
        }
    }
}
