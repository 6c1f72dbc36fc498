/*
 * Wraps a ReaderWriterLockSlim in disposable guards for read, upgradeable-read and write mode.
 * Each constructor enters its mode and Dispose exits it, so a using block pairs the two calls.
 */
using System;
using System.Threading;

namespace RENMENO.Tools4.Common.Core
{

    /// <summary>
    /// Provide a regular idiom (dispose) for usage of a ReaderWriterLockSlim instance
    /// </summary>
    public sealed class ReadLock : IDisposable
    {
        ReaderWriterLockSlim _rwLock = null;

        public ReadLock(ReaderWriterLockSlim rwLock)
        {
            // The lock is entered before the field is stored, so if entering throws, no guard
            // exists and nothing is exited later.
            rwLock.EnterReadLock();
            this._rwLock = rwLock;
        }

        public void Dispose()
        {
            _Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void _Dispose(bool disposing)
        {
            // Clearing the field makes a second Dispose do nothing, so the lock is exited at most
            // once per guard.
            if (disposing && _rwLock != null)
            {
                _rwLock.ExitReadLock();
                _rwLock = null;
            }
        }

        /// <summary>
        /// The finalizer passes false, so it never exits the lock; only an explicit Dispose
        /// releases it.
        /// </summary>
        ~ReadLock()
        {
            _Dispose(false);
        }
    }

    /// <summary>
    /// Provide a regular idiom (dispose) for usage of a ReaderWriterLockSlim instance
    /// </summary>
    public sealed class UpgradeableReadLock : IDisposable
    {
        ReaderWriterLockSlim _rwLock = null;

        public UpgradeableReadLock(ReaderWriterLockSlim rwLock)
        {
            // Only one thread can hold upgradeable mode at a time, so this blocks while another
            // thread holds it.
            rwLock.EnterUpgradeableReadLock();
            this._rwLock = rwLock;
        }

        public void Dispose()
        {
            _Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void _Dispose(Boolean disposing)
        {
            if (disposing && _rwLock != null)
            {
                _rwLock.ExitUpgradeableReadLock();
                _rwLock = null;
            }
        }

        ~UpgradeableReadLock()
        {
            _Dispose(false);
        }
    }

    /// <summary>
    /// Provide a regular idiom (dispose) for usage of a ReaderWriterLockSlim instance
    /// </summary>
    public sealed class WriteLock : IDisposable
    {
        ReaderWriterLockSlim _rwLock = null;

        public WriteLock(ReaderWriterLockSlim rwLock)
        {
            rwLock.EnterWriteLock();
            this._rwLock = rwLock;
        }

        public void Dispose()
        {
            _Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void _Dispose(bool disposing)
        {
            if (disposing && _rwLock != null)
            {
                _rwLock.ExitWriteLock();
                _rwLock = null;
            }
        }

        ~WriteLock()
        {
            _Dispose(false);
        }
    }
}
