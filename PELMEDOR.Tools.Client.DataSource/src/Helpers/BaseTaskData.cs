using PELMEDOR.Tools.Common.Core.Helpers;
using PELMEDOR.Tools.Common.DataSource.MssClient;
using PELMEDOR.Tools.Common.DataSource.Oracle;

namespace PELMEDOR.Tools.Client.DataSource.Helpers
{
    /// <summary>
    /// Представляет класс, инкапсулирующий входные параметры и результаты,
    /// вычисленную асинхронной операцией.
    /// </summary>
    public class BaseTaskData
    {
        /// <summary>
        /// One lock, shared with derived classes, guards both connection references and the cancel
        /// flag.
        /// </summary>
        protected readonly object Lock = new object();

        private OraConnection _oraConnection;
        private MssConnection _mssConnection;
        private bool _isCancelled;

        /// <summary>
        /// Storing an Oracle connection disposes the MSS connection currently held and clears
        /// the reference to it.
        /// </summary>
        public void SetCurrentConnection(OraConnection cn)
        {
            lock (Lock)
            {
                _oraConnection = cn;
                _mssConnection?.Dispose();
                _mssConnection = null;
            }
        }

        /// <summary>
        /// Storing an MSS connection disposes the Oracle connection currently held and clears
        /// the reference to it.
        /// </summary>
        public void SetCurrentConnection(MssConnection cn)
        {
            lock (Lock)
            {
                _mssConnection = cn;
                _oraConnection?.Dispose();
                _oraConnection = null;
            }
        }

        public virtual void SetStatus(string status)
        {
        }

        public void Cancel()
        {
            lock (Lock)
            {
                // The flag is set before the connections are cancelled, so ThrowIfCancelled sees
                // it even if a cancel call throws.
                _isCancelled = true;
                if (_oraConnection != null)
                {
                    _oraConnection.CancelCurrentCommand();
                }
                if (_mssConnection != null)
                {
                    _mssConnection.CancelCurrentCommand();
                }
            }
        }

        public bool IsCancelled
        {
            get
            {
                lock (Lock)
                {
                    return _isCancelled;
                }
            }
        }      

        /// <summary>
        /// A null text falls back to the default message.
        /// </summary>
        public void ThrowIfCancelled(string cancelText = null)
        {
            lock (Lock)
            {
                if (_isCancelled)
                    throw new AsyncTaskCancelledException(cancelText ?? "Операция прервана пользователем.");
            }
        }
    }
}
