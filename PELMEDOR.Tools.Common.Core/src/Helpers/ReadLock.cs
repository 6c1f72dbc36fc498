/*
 * Holds a read lock on a ReaderWriterLockSlim for the span of a using block. The constructor
 * enters the lock, and Dispose exits it once and clears the reference, so repeated Dispose calls
 * do nothing.
 */
using System;
using System.Threading;


namespace PELMEDOR.Tools.Common.Core.Helpers
{
    public sealed class ReadLock : IDisposable
    {
        public ReadLock(ReaderWriterLockSlim rwLock)
        {
            rwLock.EnterReadLock();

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
                _rwLock.ExitReadLock();
                _rwLock = null;
            }
        }

        ~ReadLock()
        {
            _Dispose(false);
        }

        ReaderWriterLockSlim _rwLock;
    }
}
