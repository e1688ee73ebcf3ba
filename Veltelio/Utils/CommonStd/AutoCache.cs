/*
 * Caches values fetched by caller-supplied async functions, either one value per key
 * (AutoCache<TKey, TValue>) or a single value (AutoCache<TValue>), each held in an AutoCacheItem
 * that expires after a randomized life time. Under an item's lock, a lookup returns the stored
 * value while it is fresh. Otherwise one caller runs the refresh and every concurrent caller
 * shares its TaskCompletionSource, either awaiting it or blocking on its monitor. A timer created
 * by the static constructor calls DoAutoClean each minute on every registered cache still alive,
 * clearing expired values in items and removing dead items from keyed stores. Successful updates
 * queue update callbacks into a static list that a DoubleAsyncTask drains and runs in order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Veltelio.Utils.CommonStd.Logging;
using Veltelio.Utils.CommonStd.Tasks;

namespace Veltelio.Utils.CommonStd
{
    /// <summary>
    /// Base for the public caches and for AutoCacheItem; its static members hold the registry and
    /// update queue shared by every instance.
    /// </summary>
    public abstract class AutoCache
    {
        /// <summary>
        /// Used as the default randomLifePercent of both public cache constructors.
        /// </summary>
        internal const int DefaultRandomLifePercent = 25;

        /// <summary>
        /// Shared by every item when Renew computes a new expiry time.
        /// </summary>
        protected static readonly Random RandomGenerator = new Random();
        /// <summary>
        /// Assigned once by the static constructor; Shutdown stops and disposes it.
        /// </summary>
        private static readonly Timer AutoCleanTimer;
        private static readonly List<WeakReference<AutoCache>> CacheItemList = new List<WeakReference<AutoCache>>(); // Also contains items that has gone out of scope!
        /// <summary>
        /// Pending update callbacks, appended by OnUpdated and emptied by the UpdateNotifier
        /// delegate; every access locks the list itself.
        /// </summary>
        private static readonly List<Func<Task>> UpdateFuncList = new List<Func<Task>>();
        /// <summary>
        /// Prefix of each DebugLog message; set first in the constructor, before the first log.
        /// </summary>
        protected readonly string Name;
        /// <summary>
        /// The delegate returns at once when nothing is queued, so a notification arriving after
        /// the queue was already drained does nothing.
        /// </summary>
        private static readonly DoubleAsyncTask UpdateNotifier = new DoubleAsyncTask(new DoubleAsyncTask.Delegate(async () =>
        {
            // Callbacks are queued under the lock but run outside it, one after another, so
            // callbacks never run while the list is locked.
            List<Func<Task>> pendingUpdates;
            lock (UpdateFuncList)
            {
                if (UpdateFuncList.Count == 0)
                    return;
                pendingUpdates = UpdateFuncList.ToList();
                UpdateFuncList.Clear();
            }
            foreach (var fn in pendingUpdates)
                await fn();
        }));

        /// <summary>
        /// Called by the timer for each live registered cache, after the registry lock is released.
        /// </summary>
        protected abstract void DoAutoClean();
        /// <summary>
        /// Used by WipeAllCaches to expire a whole cache; expired values are refetched on their
        /// next lookup.
        /// </summary>
        public abstract void ForceExpire();

        static AutoCache()
        {
            // Fires one minute after the first use of AutoCache, then every minute.
            AutoCleanTimer = new Timer(_ =>
            {
                var liveCaches = new List<AutoCache>();

                lock (CacheItemList)
                {
                    // The weak references let caches be collected; dead references are pruned here
                    // once a minute.
                    foreach (var weakReference in CacheItemList.ToList())
                    {
                        if (weakReference.TryGetTarget(out var target))
                            liveCaches.Add(target);
                        else
                            CacheItemList.Remove(weakReference);
                    }
                }

                // Cleaning runs outside the registry lock, so a cache being constructed meanwhile
                // is not held up and each cache's own locks are never taken while the registry is
                // locked.
                foreach (var autoCache in liveCaches)
                    autoCache.DoAutoClean();
            }, null, TimeSpan.FromMinutes(1), TimeSpan.FromMinutes(1));
        }

        /// <summary>
        /// With autoClean false the cache stays out of the registry, so neither the timer nor
        /// WipeAllCaches reaches it directly. DebugLog runs before a derived constructor's body, so
        /// it can only rely on Name.
        /// </summary>
        protected AutoCache(string name, bool autoClean)
        {
            Name = name;

            DebugLog("Spawned");

            if (!autoClean) return;

            lock (CacheItemList)
            {
                // Only a weak reference is kept, so registering does not keep the cache alive.
                CacheItemList.Add(new WeakReference<AutoCache>(this));
            }
        }

        public Action<AutoCache> Init
        {
            // Set-only property used to run setup code on the new cache inside an object
            // initializer.
            set => value(this);
        }

        /// <summary>
        /// Stops cleaning for every cache at once; lookups and forced expiry keep working
        /// afterwards.
        /// </summary>
        public static void Shutdown()
        {
            AutoCleanTimer.Change(Timeout.Infinite, Timeout.Infinite);
            AutoCleanTimer.Dispose();
        }

        /// <summary>
        /// Takes a snapshot under the lock and calls ForceExpire outside it; collected references
        /// are skipped here and pruned later by the timer. Since each AutoCacheItem registers
        /// itself, items are reached both directly and through their owning keyed cache.
        /// </summary>
        public static void WipeAllCaches()
        {
            List<WeakReference<AutoCache>> cacheReferences;
            lock (CacheItemList)
            {
                cacheReferences = CacheItemList.ToList();
            }

            foreach (var cacheItem in cacheReferences)
            {
                if (cacheItem.TryGetTarget(out var target))
                    target.ForceExpire();
            }
        }

        /// <summary>
        /// Called by both public constructors and by AutoCacheItem; for example a life time of 0 ms
        /// or a percent of 101 throws, while 100 passes.
        /// </summary>
        protected void VerifyLifeTime(TimeSpan lifeTime, uint randomLifePercent)
        {
            // Zero or negative life times are rejected; the random part must be between 0 and 100
            // percent.
            if (lifeTime.TotalMilliseconds <= 0D) throw new ArgumentException($"Life time must be >0 ({lifeTime.TotalMilliseconds})");
            if (randomLifePercent > 100U) throw new ArgumentException($"Random Life Percent must be 0<=randomLifePercent<=100 ({randomLifePercent})");
        }

        /// <summary>
        /// Settable from outside only; when null, DebugLog does nothing.
        /// </summary>
        public static Action<string> LogAction { private get; set; }

        protected void DebugLog(string log)
        {
            LogAction?.Invoke(Name + ": " + log);
        }

        /// <summary>
        /// Holds one value with its expiry time, dead time and in-flight refresh; null means no
        /// value, hence the class constraint. Each item registers itself for cleaning, so the timer
        /// clears its expired value while a keyed owner later removes it once Dead.
        /// </summary>
        protected class AutoCacheItem<T> : AutoCache where T : class
        {
            /// <summary>
            /// An item is dead only once it is expired and five minutes have passed since its last
            /// renewal or expiry, so an item touched recently is not removed from its store.
            /// </summary>
            protected internal bool Dead => (_deadTime < DateTime.UtcNow) && Expired;

            /// <summary>
            /// Example, ignoring the random part: renewed at time t with a one-minute life, an item
            /// expires at t+1 min and is Dead at t+5 min; with a ten-minute life it is Dead as soon
            /// as it expires at t+10 min.
            /// </summary>
            private bool Expired => _expireTime < DateTime.UtcNow;

            // ReSharper disable InconsistentlySynchronizedField
            private readonly int _lifeTimeMs;
            private readonly uint _randomLifePercent;
            /// <summary>
            /// Queued through OnUpdated after each stored refresh or preload; null means nothing is
            /// queued.
            /// </summary>
            private readonly Func<T, Task> _onUpdate;
            /// <summary>
            /// Moved five minutes ahead on construction, renewal and each forced expiry.
            /// </summary>
            private DateTime _deadTime;
            private readonly object _lock = new object();
            private DateTime _expireTime = DateTime.MinValue; // this means expired
            /// <summary>
            /// Serializes RefreshValue runs on this item; a second run can only start after
            /// ForceExpire cleared the current completion source, and then waits here until the
            /// first finishes.
            /// </summary>
            private readonly SemaphoreSlim _updateSemaphore = new SemaphoreSlim(1, 1);
            private T _value;
            /// <summary>
            /// Non-null while a refresh is in flight; cleared when that refresh stores its value,
            /// fails, or the item is forced to expire.
            /// </summary>
            private TaskCompletionSource<T> _valueCompletionSource;
            // ReSharper restore InconsistentlySynchronizedField

            public AutoCacheItem(string parentName, TimeSpan lifeTime, uint randomLifePercent, Func<T, Task> onUpdate) : base(parentName + " AutoCacheItem", true)
            {
                VerifyLifeTime(lifeTime, randomLifePercent);
                // Rounded to whole milliseconds; for example 2.0004 s gives 2000.
                _lifeTimeMs = (int)Math.Round(lifeTime.TotalMilliseconds);
                _randomLifePercent = randomLifePercent;
                _onUpdate = onUpdate;
                // Only the dead time is set; _expireTime stays at MinValue, so the first lookup
                // always fetches.
                PostponeDeath();
            }

            /// <summary>
            /// Returns the stored value without awaiting when it is fresh; otherwise it starts the
            /// refresh or joins the one in flight, then awaits the shared completion source, which
            /// rethrows a failed refresh's exception.
            /// </summary>
            internal async Task<T> GetValueAsync<TKey>(Func<TKey, Task<T>> refreshFunc, Func<TKey, Task> creator, TKey key)
            {
                TaskCompletionSource<T> tcs;
                bool refreshValue;
                lock (_lock)
                {
                    // A null value counts as a valid cached result when no creator is given; with
                    // a creator, null always forces a refresh.
                    if (!Expired && (_value != null || creator == null))
                        return _value;
                    // Only one refresh runs per item; later callers wait on the same completion
                    // source.
                    if (_valueCompletionSource != null)
                    {
                        tcs = _valueCompletionSource;
                        refreshValue = false;
                    }
                    else
                    {
                        tcs = _valueCompletionSource = new TaskCompletionSource<T>();
                        refreshValue = true;
                    }
                }

                // RefreshValue completes tcs before it returns, so the starting caller's await
                // below finishes at once.
                if (refreshValue)
                    await RefreshValue(refreshFunc, creator, key, tcs);

                return await tcs.Task;
            }

            /// <summary>
            /// With no creator, a null result is kept as the cached value until it expires; the key
            /// passed is default.
            /// </summary>
            internal async Task<T> GetValueAsync(Func<Task<T>> refreshFunc)
            {
                return await GetValueAsync<T>(_ => refreshFunc(), null, default);
            }

            /// <summary>
            /// Synchronous counterpart that makes the same decisions under the lock as
            /// GetValueAsync.
            /// </summary>
            internal T GetValue<TKey>(Func<TKey, Task<T>> refreshFunc, Func<TKey, Task> creator, TKey key)
            {
                TaskCompletionSource<T> tcs;
                bool refreshValue;
                lock (_lock)
                {
                    if (!Expired && (_value != null || creator == null))
                        return _value;
                    if (_valueCompletionSource != null)
                    {
                        tcs = _valueCompletionSource;
                        refreshValue = false;
                    }
                    else
                    {
                        _valueCompletionSource = tcs = new TaskCompletionSource<T>();
                        refreshValue = true;
                    }
                }

                // The refresh is run through AsyncHelper; completion is still detected by the
                // monitor wait below.
                if (refreshValue)
                    AsyncHelper.RunSyncPreserveContext(() => RefreshValue(refreshFunc, creator, key, tcs));

                // Waiters block on the completion source's monitor; RefreshValue pulses it after
                // setting the result or exception, and the loop guards against wakeups before
                // completion.
                lock (tcs)
                {
                    while (!tcs.Task.IsCompleted)
                        Monitor.Wait(tcs);

                    // A failed refresh makes Result throw an AggregateException wrapping the
                    // refresh's exception.
                    return tcs.Task.Result;
                }
            }

            internal T GetValue(Func<Task<T>> refreshFunc)
            {
                return GetValue<T>(_ => refreshFunc(), null, default);
            }

            /// <summary>
            /// Fetches, optionally creates and refetches, then stores and publishes the value.
            /// Every exception from these steps is caught, so callers only see failures through
            /// tcs.
            /// </summary>
            private async Task RefreshValue<TKey>(Func<TKey, Task<T>> refreshFunc, Func<TKey, Task> creator, TKey key, TaskCompletionSource<T> tcs)
            {
                // Held until the finally releases it, on success and on failure.
                await _updateSemaphore.WaitAsync();
                try
                {
                    DebugLog($"REFRESH: {key}");

                    try
                    {
                        // Example with a creator: refreshFunc returns null, the creator runs for
                        // the key, and a second refreshFunc returns the value that is stored.
                        // Without a creator a null result is stored as is.
                        var value = await refreshFunc(key);

                        if (value == null && creator != null)
                        {
                            DebugLog($"CREATE: {key}");
                            await creator(key);
                            // After the creator runs, the value is fetched again; a second null is
                            // treated as a failure.
                            value = await refreshFunc(key);
                            if (value == null)
                                throw new Exception($"Creator failed for key {key}");
                        }

                        lock (_lock)
                        {
                            // A ForceExpire during the fetch clears the completion source, so this
                            // value is returned to waiters but not stored.
                            if (ReferenceEquals(_valueCompletionSource, tcs))
                            {
                                _valueCompletionSource = null;
                                _value = value;
                                // Sets a new randomized expiry and moves the dead time five
                                // minutes ahead.
                                Renew();
                                // Callbacks are only queued here; they run later through the
                                // notifier, outside this lock.
                                OnUpdated(value);
                            }
                            else
                            {
                                Logger.Debug($"{Name}: AutoCache data for {key} was already expired when we finished fetching it");
                            }
                        }

                        // Completing and pulsing under tcs's monitor, the one GetValue waits on,
                        // means a waiter either sees the completed task or is woken.
                        lock (tcs)
                        {
                            tcs.SetResult(value);
                            Monitor.PulseAll(tcs);
                        }

                    }
                    catch (Exception ex)
                    {
                        // On failure the stored value is cleared only if this refresh is still
                        // current, so the next lookup retries.
                        lock (_lock)
                            if (ReferenceEquals(_valueCompletionSource, tcs))
                            {
                                _valueCompletionSource = null;
                                _value = null;
                            }

                        lock (tcs)
                        {
                            tcs.TrySetException(ex);
                            Monitor.PulseAll(tcs);
                        }
                        // Logged after waiters have been released.
                        Logger.Exception(ex, $"{Name}: Exception while fetching AutoCache for key {key}");
                    }
                }
                finally
                {
                    _updateSemaphore.Release();
                }
            }

            /// <summary>
            /// Works synchronously under the item lock and returns a completed task. A refresh
            /// already in flight still stores its own value when it finishes, since the completion
            /// source is left in place.
            /// </summary>
            public Task SetPreloadedValue(T value)
            {
                lock (_lock)
                {
                    // A preloaded value never overwrites an existing one, even an expired one.
                    if (_value == null)
                    {
                        _value = value;
                        Renew();
                        OnUpdated(value);
                    }
                }
                return Task.CompletedTask;
            }

            /// <summary>
            /// The value is captured in a closure, so each callback gets the value of its own
            /// update even if the item changes before the queue is drained.
            /// </summary>
            private void OnUpdated(T value)
            {
                if (_onUpdate == null) return;
                lock (UpdateFuncList)
                {
                    UpdateFuncList.Add(async () => await _onUpdate(value));
                }
                // Signals UpdateNotifier, whose delegate drains the queue.
                UpdateNotifier.Poke();
            }

            private void PostponeDeath()
            {
                lock (_lock)
                {
                    // Renew and ForceExpire call this while already holding _lock; Monitor lets
                    // the same thread take it again.
                    _deadTime = DateTime.UtcNow.AddMinutes(5);
                }
            }

            /// <summary>
            /// Its callers already hold _lock; taking it again here is reentrant.
            /// </summary>
            private void Renew()
            {
                lock (_lock)
                {
                    // The life time is varied by up to the given percent, so entries filled
                    // together do not all expire together.
                    _expireTime = DateTime.UtcNow.AddMilliseconds(RandomGenerator.NextPercent(_lifeTimeMs, _randomLifePercent));
                    PostponeDeath();
                }
            }

            /// <summary>
            /// The value stays stored but counts as expired, so the next lookup refreshes. Waiters
            /// on an in-flight refresh still get its result, which is then not stored.
            /// </summary>
            public override void ForceExpire()
            {
                lock (_lock)
                {
                    _expireTime = DateTime.MinValue;
                    PostponeDeath();
                    _valueCompletionSource = null;
                }
            }

            /// <summary>
            /// The predicate runs under the item lock and only sees a stored value that has not yet
            /// expired.
            /// </summary>
            public void ForceExpireWhere<TKey>(TKey key, Predicate<T> predicate)
            {
                lock (_lock)
                {
                    if (_value == null || Expired)
                        return;
                    if (!predicate(_value))
                        return;
                    DebugLog($"ForceExpire by predicate");
                    _expireTime = DateTime.MinValue;
                    PostponeDeath();
                    _valueCompletionSource = null;
                }
            }

            protected override void DoAutoClean()
            {
                lock (_lock)
                {
                    // Expired values are dropped to free memory, but the item stays in its store
                    // until it is dead.
                    if (_value == null || !Expired)
                        return;

                    DebugLog("AutoClean => null");
                    _value = null;
                }
            }
        }

        /// <summary>
        /// Forwards both IEqualityComparer members to the delegates; the internal constructor means
        /// outside code builds it through CreateComparer.
        /// </summary>
        public class GeneratedEqualityComparer<T> : IEqualityComparer<T>
        {
            private readonly Func<T, int> _getHashCode;
            private readonly Func<T, T, bool> _equals;

            internal GeneratedEqualityComparer(Func<T, int> getHashCode, Func<T, T, bool> equals)
            {
                _getHashCode = getHashCode;
                _equals = equals;
            }

            public bool Equals(T x, T y) => _equals(x, y);
            public int GetHashCode(T obj) => _getHashCode(obj);
        }

        /// <summary>
        /// Lets callers pass two lambdas wherever an IEqualityComparer is needed, such as
        /// Options.Comparer.
        /// </summary>
        public static IEqualityComparer<T> CreateComparer<T>(Func<T, int> getHashCode, Func<T, T, bool> equals)
        {
            return new GeneratedEqualityComparer<T>(getHashCode, equals);
        }
    }

    /// <summary>
    /// Keyed cache with one AutoCacheItem per key, created on first lookup or feed and removed by
    /// the timer once Dead. The store lock is held only to find or add items, never while fetching.
    /// </summary>
    public class AutoCache<TKey, TValue> : AutoCache where TValue : class
    {
        /// <summary>
        /// Locked on every access; keyed with Options.Comparer when one is given.
        /// </summary>
        private readonly Dictionary<TKey, AutoCacheItem<TValue>> _store;
        private readonly Func<TKey, Task<TValue>> _refreshFunc;
        private readonly TimeSpan _lifeTime;
        private readonly uint _randomLifePercent;
        private readonly Options _options;

        /// <summary>
        /// The life time settings are copied into every item created later. The base constructor
        /// logs with only the composed name set.
        /// </summary>
        public AutoCache(string name, Func<TKey, Task<TValue>> refreshFunc, TimeSpan lifeTime, uint randomLifePercent = DefaultRandomLifePercent, Options options = null) : base(string.Format("{0} AutoCache<{1}, {2}>", name, typeof(TKey), typeof(TValue)), true)
        {
            _refreshFunc = refreshFunc;
            _lifeTime = lifeTime;
            _randomLifePercent = randomLifePercent;
            _options = options;

            VerifyLifeTime(lifeTime, randomLifePercent);

            // Null options or a null Comparer fall back to the default comparer for TKey.
            _store = new Dictionary<TKey, AutoCacheItem<TValue>>(_options?.Comparer ?? EqualityComparer<TKey>.Default);
        }

        /// <summary>
        /// Hides the base Init with a typed parameter, so setup code receives the keyed cache
        /// directly.
        /// </summary>
        public Action<AutoCache<TKey, TValue>> Init
        {
            set => value(this);
        }

        /// <summary>
        /// Feeds entries one at a time; each key only takes its value if it has none stored.
        /// </summary>
        public async Task ForceFeed(IDictionary<TKey, TValue> data)
        {
            foreach (var d in data)
                await ForceFeed(d.Key, d.Value);
        }

        public async Task ForceFeed(TKey key, TValue value)
        {
            DebugLog($"ForceFeed {key}");
            await GetOrAddStoreItemInternal(key).SetPreloadedValue(value);
        }

        /// <summary>
        /// With allowCreate false no creator is passed, so a null fetch result is cached like any
        /// other value.
        /// </summary>
        public TValue Lookup(TKey key, bool allowCreate = true)
        {
            DebugLog($"Lookup {key?.ToString() ?? "<null>"}");
            // Null keys never reach the dictionary; they return the configured NullKeyValue, or
            // null without options.
            return key == null ? _options?.NullKeyValue : GetOrAddStoreItemInternal(key).GetValue(_refreshFunc, allowCreate ? _options?.Creator : null, key);
        }

        public async Task<TValue> LookupAsync(TKey key, bool allowCreate = true)
        {
            DebugLog($"LookupAsync {key?.ToString() ?? "<null>"}");
            return key == null ? _options?.NullKeyValue : await GetOrAddStoreItemInternal(key).GetValueAsync(_refreshFunc, allowCreate ? _options?.Creator : null, key);
        }

        /// <summary>
        /// Adds a new item under the store lock when the key is absent; the assignment expression
        /// yields that new item. The item's callback reads CacheUpdated when it runs, so handlers
        /// added later still receive updates.
        /// </summary>
        private AutoCacheItem<TValue> GetOrAddStoreItemInternal(TKey key)
        {
            AutoCacheItem<TValue> item;
            lock (_store)
                return
                    !_store.TryGetValue(key, out item)
                        ? _store[key] = new AutoCacheItem<TValue>($"{Name} {key}", _lifeTime, _randomLifePercent, async value =>
                        {
                            if (CacheUpdated != null)
                                await CacheUpdated(this, key, value);
                        })
                        : item;
        }

        public delegate Task UpdatedHandler(AutoCache<TKey, TValue> cache, TKey key, TValue value);
        public event UpdatedHandler CacheUpdated;


        /// <summary>
        /// Unknown keys are ignored; the item is expired outside the store lock.
        /// </summary>
        public void ForceExpire(TKey key)
        {
            DebugLog($"ForceExpire {key}");
            AutoCacheItem<TValue> item;
            lock (_store)
            {
                if (!_store.TryGetValue(key, out item)) return;
            }

            item.ForceExpire();
        }

        public void ForceExpireWhere(Predicate<TValue> predicate)
        {
            // The callbacks take each item's own lock, so the store lock is released first.
            List<KeyValuePair<TKey, AutoCacheItem<TValue>>> entries; // Avoids locking _store during call to ForceExpireWhere
            lock (_store)
            {
                entries = _store.ToList();
            }

            foreach (var item in entries)
                item.Value.ForceExpireWhere(item.Key, predicate);
        }

        /// <summary>
        /// Dead items leave the dictionary, but each stays in the static registry until it is
        /// garbage collected.
        /// </summary>
        protected override void DoAutoClean()
        {
            // Skips this round instead of waiting when the store is busy; the timer tries again a
            // minute later.
            if (!Monitor.TryEnter(_store, 0)) return;
            try
            {
                foreach (var item in _store.ToList())
                {
                    if (item.Value.Dead)
                    {
                        DebugLog($"Removed {item.Key}");
                        _store.Remove(item.Key);
                    }
                }
            }
            finally
            {
                Monitor.Exit(_store);
            }
        }

        /// <summary>
        /// Expires every item without removing any; each is refetched on its next lookup.
        /// </summary>
        public override void ForceExpire()
        {
            DebugLog("ForceExpire WIPE");

            List<AutoCacheItem<TValue>> items; // Avoids locking _store during call to ForceExpire
            lock (_store)
            {
                items = _store.Values.ToList();
            }

            foreach (var item in items)
                item.ForceExpire();
        }

        /// <summary>
        /// The getters are protected internal, so callers can set options while only the cache
        /// reads them.
        /// </summary>
        public class Options
        {
            public Func<TKey, Task> Creator { protected internal get; set; }
            public IEqualityComparer<TKey> Comparer { protected internal get; set; }
            public TValue NullKeyValue { protected internal get; set; }
        }
    }

    /// <summary>
    /// Single-value cache around one AutoCacheItem, which the constructor creates and never
    /// replaces.
    /// </summary>
    public class AutoCache<TValue> : AutoCache where TValue : class
    {
        private readonly Func<Task<TValue>> _refreshFunc;
        private readonly AutoCacheItem<TValue> _store;

        /// <summary>
        /// Single-value caches are not registered for auto cleaning, so DoAutoClean is never called
        /// on them by the timer.
        /// </summary>
        public AutoCache(string name, Func<Task<TValue>> refreshFunc, TimeSpan lifeTime, uint randomLifePercent = DefaultRandomLifePercent) : base(string.Format("{0} AutoCache<{1}>", name, typeof(TValue)), false)
        {
            _refreshFunc = refreshFunc;
            // The item registers itself for cleaning, so the timer still clears its expired value
            // and WipeAllCaches still reaches it.
            _store = new AutoCacheItem<TValue>(Name, lifeTime, randomLifePercent, async value =>
            {
                DebugLog("Refresh");
                if (CacheUpdated != null)
                    await CacheUpdated(this, value);
            });
        }

        public delegate Task UpdatedHandler(AutoCache<TValue> cache, TValue value);
        public event UpdatedHandler CacheUpdated;

        /// <summary>
        /// Blocks until a value is available when the stored one is stale.
        /// </summary>
        public TValue GetValue()
        {
            DebugLog("GetValue");
            return _store.GetValue(_refreshFunc);
        }

        public async Task<TValue> GetValueAsync()
        {
            DebugLog("GetValueAsync");
            return await _store.GetValueAsync(_refreshFunc);
        }

        public async Task ForceFeed(TValue data)
        {
            DebugLog("ForceFeed");
            await _store.SetPreloadedValue(data);
        }

        protected override void DoAutoClean()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Forwards to the single item; the next GetValue or GetValueAsync refetches.
        /// </summary>
        public override void ForceExpire()
        {
            _store.ForceExpire();
        }
    }
}
