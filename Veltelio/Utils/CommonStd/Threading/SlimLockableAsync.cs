/*
 * Async counterpart of SlimLockable: each getter returns a task that completes with a release
 * handle once the reader or writer lock is granted, so callers await instead of blocking.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Nito.AsyncEx;
using static Nito.AsyncEx.AsyncReaderWriterLock;

namespace Veltelio.Utils.CommonStd.Threading {
    public class SlimLockableAsync<T> {
        public T Value;
        private readonly AsyncReaderWriterLock _asyncRwLock = new AsyncReaderWriterLock();
        public SlimLockableAsync() {}
        public SlimLockableAsync(T initialValue) {
            Value = initialValue;
        }
        public Task<IDisposable> GetReadLockAsync() {
            return GetReadLockAsync(CancellationToken.None);
        }
        /// <summary>
        /// Cancelling the token abandons the wait instead of granting the lock; the overloads
        /// without a token wait indefinitely.
        /// </summary>
        public Task<IDisposable> GetReadLockAsync(CancellationToken cancel) {
            return _asyncRwLock.ReaderLockAsync(cancel);
        }
        public Task<IDisposable> GetWriteLockAsync() {
            return GetWriteLockAsync(CancellationToken.None);
        }
        public Task<IDisposable> GetWriteLockAsync(CancellationToken cancel) {
            return _asyncRwLock.WriterLockAsync(cancel);
        }
    }
}
