/*
 * Holds an upgradeable read lock on a ReaderWriterLockSlim for the span of a using block. The
 * constructor enters the lock, and Dispose exits it once and clears the reference. Only one thread
 * can hold this mode at a time, and while holding it that thread may also take a WriteLock.
 */
using System;
using System.Threading;


namespace PELMEDOR.Tools.Common.Core.Helpers
{
    public sealed class UpgradeableReadLock : IDisposable
    {
        public UpgradeableReadLock(ReaderWriterLockSlim rwLock)
        {
            rwLock.EnterUpgradeableReadLock();

            _rwLock = rwLock;
        }

        public void Dispose()
        {
            _Dispose(true);
            GC.SuppressFinalize(this);
        }

        void _Dispose(Boolean disposing)
        {
            // The finalizer passes false, so it never exits the lock; only Dispose releases it.
            if (disposing && (_rwLock != null))
            {
                _rwLock.ExitUpgradeableReadLock();
                _rwLock = null;
            }
        }

        ~UpgradeableReadLock()
        {
            _Dispose(false);
        }

        ReaderWriterLockSlim _rwLock;
    }
}
