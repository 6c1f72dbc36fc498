/*
 * Holds an exclusive write lock on a ReaderWriterLockSlim for the span of a using block. The
 * constructor blocks until the lock is free, and Dispose exits it once and clears the reference.
 */
using System;
using System.Threading;


namespace PELMEDOR.Tools.Common.Core.Helpers
{
    public sealed class WriteLock : IDisposable
    {
        public WriteLock(ReaderWriterLockSlim rwLock)
        {
            rwLock.EnterWriteLock();

            _rwLock = rwLock;
        }

        public void Dispose()
        {
            _Dispose(true);
            GC.SuppressFinalize(this);
        }

        void _Dispose(Boolean disposing)
        {
            // The finalizer passes false, so it never exits the lock; only an explicit Dispose
            // releases it.
            if (disposing && (_rwLock != null))
            {
                _rwLock.ExitWriteLock();
                _rwLock = null;
            }
        }

        ~WriteLock()
        {
            _Dispose(false);
        }

        ReaderWriterLockSlim _rwLock;
    }
}
