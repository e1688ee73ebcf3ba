/*
 * Lazily builds values per key with a generator and keeps them strongly referenced until an idle
 * lifetime passes; after that, only a weak reference keeps them reachable until the garbage
 * collector reclaims them. WeakLookupBase registers every instance weakly in a static list, and a
 * shared timer visits live instances once a minute to call TryExpire. TryExpire drops strong
 * references past their timeout and removes entries whose values are gone, while each GetValue
 * extends an entry's timeout and can revive a weakly held value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Veltelio.Utils.CommonStd.Logging;

namespace Veltelio.Utils.CommonStd.Caching
{
    public abstract class WeakLookupBase
    {
        /// <summary>
        /// Weak references to every constructed instance, so registration never keeps a lookup
        /// alive; the timer callback prunes dead references.
        /// </summary>
        private static readonly List<WeakReference<WeakLookupBase>> Store = new List<WeakReference<WeakLookupBase>>();
        /// <summary>
        /// One timer shared by all instances, first firing a minute after type initialization and
        /// then every minute.
        /// </summary>
        private static readonly Timer CleanupTimer = new Timer(OnCleanupTimer, null, TimeSpan.FromMinutes(1), TimeSpan.FromMinutes(1));

        /// <summary>
        /// Stops the shared timer, which halts timeouts and removals for every instance.
        /// </summary>
        public static void Stop()
        {
            CleanupTimer.Change(Timeout.InfiniteTimeSpan, Timeout.InfiniteTimeSpan);
        }

        public abstract void ForceExpireAll();

        protected abstract void TryExpire();
       
        private static void OnCleanupTimer(object state)
        {
           // Get copies of living store objects
            List <WeakLookupBase> objectsToCheck = new List<WeakLookupBase>();
            lock (Store)
            {
                // Walks backwards so RemoveAt does not shift entries not yet visited.
                for (var i = Store.Count - 1; i >= 0; i--) {
                    if (Store[i].TryGetTarget(out WeakLookupBase target))
                        objectsToCheck.Add(target);
                    else
                        Store.RemoveAt(i);
                }
            }

            // TryExpire runs after the Store lock is released, so a slow instance does not block
            // registration of new lookups.
            foreach (var storeObj in objectsToCheck)
                storeObj.TryExpire();
        }

        protected WeakLookupBase()
        {
            lock (Store)
            {
                Store.Add(new WeakReference<WeakLookupBase>(this));
            }
        }
    }

    public class WeakLookup<TKey, TValue> : WeakLookupBase where TValue : class
    {
        private readonly TimeSpan _lifeTime;
        private readonly Func<TKey, TValue> _generator;
        private readonly Dictionary<TKey, WeakItem> _store = new Dictionary<TKey, WeakItem>();
        private readonly ReaderWriterLockSlim _storeLock = new ReaderWriterLockSlim();

        public WeakLookup(TimeSpan lifeTime, Func<TKey, TValue> generator)
        {
            _lifeTime = lifeTime;
            _generator = generator;
        }

        /// <summary>
        /// TimeSpan.MaxValue means no lifetime: entries get DateTime.MaxValue as their timeout and
        /// keep their strong reference.
        /// </summary>
        public WeakLookup(Func<TKey, TValue> generator) : this(TimeSpan.MaxValue, generator)
        {
        }

        public TValue this[TKey key] { get => GetValue(key); }

        public TValue GetValue(TKey key)
        {
            return GetValue(key, out _);
        }

        /// <summary>
        /// created is true only when this call ran the generator; a cached or revived value leaves
        /// it false.
        /// </summary>
        public TValue GetValue(TKey key, out bool created)
        {
            created = false;

            _storeLock.EnterReadLock();
            // Sliding expiry: every hit moves the timeout to now plus _lifeTime, so a value read
            // at 10:03 with a 5-minute lifetime stays strong until 10:08.
            var timeout = _lifeTime != TimeSpan.MaxValue ? DateTime.UtcNow.Add(_lifeTime) : DateTime.MaxValue;
            try
            {
                if (_store.TryGetValue(key, out var weakItem))
                {
                    if (weakItem.TryGetValue(out var valueRead, timeout))
                        return valueRead;
                }
            }
            finally
            {
                _storeLock.ExitReadLock();
            }

            // Looks again under the write lock, since another thread may have stored the key
            // between the two locks.
            _storeLock.EnterWriteLock();
            try
            {
                if (_store.TryGetValue(key, out var weakItem))
                {
                    if (weakItem.TryGetValue(out var valueWrite, timeout))
                        return valueWrite;
                }

                // The generator runs while the write lock is held, so other reads and writes of
                // this instance wait for it; a collected value is regenerated and its entry
                // replaced.
                var value = _generator(key);
                _store[key] = new WeakItem(value, timeout);
                created = true;
                return value;
            }
            finally
            {
                _storeLock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Clears both references of every entry, so the next GetValue for any key regenerates; the
        /// timer's next pass removes the entries.
        /// </summary>
        public override void ForceExpireAll()
        {
            _storeLock.EnterReadLock();
            try
            {
                foreach (var value in _store.Values)
                    value.ForceExpire();
            }
            finally
            {
                _storeLock.ExitReadLock();
            }
        }

        /// <summary>
        /// A read-locked pass drops strong references past their timeout and collects keys whose
        /// values are gone; then a write-locked pass removes them.
        /// </summary>
        protected override void TryExpire()
        {
            // Get a list of keys to expire.
            var keysToExpire = new List<TKey>();
            _storeLock.EnterReadLock();
            try
            {
                var now = DateTime.UtcNow;
                foreach (var pair in _store.ToList())
                {
                    pair.Value.TryTimeout(now);

                    if (pair.Value.IsGone)
                        keysToExpire.Add(pair.Key);
                }
            }
            finally
            {
                _storeLock.ExitReadLock();
            }

            if (!keysToExpire.Any())
                return;

            // Remove complete expired values if still gone after writelock init. 
            _storeLock.EnterWriteLock();
            try
            {
                foreach (var key in keysToExpire)
                {
                    // Rechecked because a GetValue between the two locks may have replaced the
                    // entry with a freshly generated value.
                    if (_store[key].IsGone)
                    {
                        _store.Remove(key);
                        Logger.Debug($"WeakLookup key removed: {key}");
                    }
                }
            }
            finally
            {
                _storeLock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Holds the value both strongly, until timeout, and weakly, until the garbage collector
        /// reclaims it.
        /// </summary>
        private class WeakItem
        {
            private TValue _value;
            private readonly WeakReference<TValue> _valueReference;
            private DateTime _timeout;

            public WeakItem(TValue value, DateTime timeout)
            {
                _value = value;
                _valueReference = new WeakReference<TValue>(value);
                _timeout = timeout;
            }

            /// <summary>
            /// If the strong reference was dropped but the weak target is still alive, the value
            /// becomes strong again; the timeout is updated even when false is returned.
            /// </summary>
            public bool TryGetValue(out TValue value, DateTime newTimeout)
            {
                // Update value if not gone
                var result = _value;
                if (result is null)
                    result = _value = _valueReference.TargetOrNull();
                value = result;

                // Update timeout
                _timeout = newTimeout;

                return value is not null;
            }

            /// <summary>
            /// Past the timeout only the strong reference is released; the value lives on while
            /// anything else references it.
            /// </summary>
            public void TryTimeout(DateTime now)
            {
                // Remove value reference on timeout.
                if (_value is not null && _timeout < now)
                    _value = null;
            }

            public void ForceExpire()
            {
                _valueReference.SetTarget(null);
                _value = null;
            }

            /// <summary>
            /// True once neither reference reaches a value; only then does TryExpire remove the
            /// key.
            /// </summary>
            public bool IsGone => _value is null && !_valueReference.TryGetTarget(out _);
        }
    }
}
