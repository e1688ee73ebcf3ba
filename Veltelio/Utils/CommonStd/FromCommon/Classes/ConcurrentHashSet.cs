/*
 * Wraps a HashSet<T> so that changes run under the write lock from SpawnLockable and reads run
 * under its read lock, each released when its using block ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Veltelio.Utils.CommonStd.Threading;

namespace Veltelio.Utils.CommonStd.FromCommon.Classes
{
    public class ConcurrentHashSet<T> : IEnumerable<T>
    {
        private readonly SpawnLockable<HashSet<T>> _store = new SpawnLockable<HashSet<T>>();

        public bool Add(T item)
        {
            using (_store.GetWriteLock())
                return _store.Value.Add(item);
        }

        public bool Contains(T item)
        {
            using (_store.GetReadLock())
                return _store.Value.Contains(item);
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            using (_store.GetReadLock())
                _store.Value.CopyTo(array, arrayIndex);
        }

        public void Clear()
        {
            using (_store.GetWriteLock())
                _store.Value.Clear();
        }

        /// <summary>
        /// Unlike Add, this discards the result of HashSet.Remove.
        /// </summary>
        public void Remove(T item)
        {
            using (_store.GetWriteLock())
                _store.Value.Remove(item);
        }

        public void RemoveWhere(Predicate<T> match)
        {
            using (_store.GetWriteLock())
                _store.Value.RemoveWhere(match);
        }

        public int Count
        {
            get
            {
                using (_store.GetReadLock())
                    return _store.Value.Count;
            }
        }

        /// <summary>
        /// Copies the set into a list under the read lock and enumerates that copy, so the lock is
        /// not held during iteration and later changes do not show up in it.
        /// </summary>
        public IEnumerator<T> GetEnumerator()
        {
            using (_store.GetReadLock())
                return _store.Value.ToList().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
