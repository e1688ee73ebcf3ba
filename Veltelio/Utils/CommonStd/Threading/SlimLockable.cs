/*
 * Pairs a public Value with an AsyncReaderWriterLock: the getters block until the lock is granted,
 * and disposing the returned handle releases it. Value itself is unguarded, so it belongs inside
 * those using blocks.
 */
using System;

using Nito.AsyncEx;

using static Nito.AsyncEx.AsyncReaderWriterLock;

namespace Veltelio.Utils.CommonStd.Threading {
    public class SlimLockable<T> {
        public T Value;
        private readonly AsyncReaderWriterLock _asyncRwLock = new AsyncReaderWriterLock();
        public SlimLockable() {}
        public SlimLockable(T initialValue) {
            Value = initialValue;
        }
        public IDisposable GetReadLock() {
            return _asyncRwLock.ReaderLock();
        }
        public IDisposable GetWriteLock(TimeSpan? timeout = null) {
            return _asyncRwLock.WriterLock();
        }
    }
}
