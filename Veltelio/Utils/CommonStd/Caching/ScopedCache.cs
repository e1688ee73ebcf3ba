/*
 * Keeps in-memory entries per scope, each serialized as a JSON string with its own absolute UTC
 * expiry. Every scope maps to an inner dictionary keyed by the key name's hash code; reads use
 * _locker's read lock and writes its write lock. Expired entries are hidden from reads at once,
 * but only Cleanup removes them, and it runs inside Set at most once per 15-minute interval.
 * GetOrSet and GetOrSetAsync look up first and, on a miss, run the caller's delegate and store its
 * result through Set. Scope ids are checked by ValidateScopeId, which ScopedGuidCache overrides
 * with a stricter rule.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Veltelio.Utils.CommonStd.ClrExtensions;
using Veltelio.Utils.CommonStd.FromCommon.Extensions;
using Veltelio.Utils.CommonStd.Strings;
using Veltelio.Utils.CommonStd.Threading;

namespace Veltelio.Utils.CommonStd.Caching
{
    public class ScopedCache<S> : IScopedCache<S>
    {
        private readonly SlimLockable<object> _locker = new SlimLockable<object>();
        /// <summary>
        /// Two-level map from scope id to an inner dictionary keyed by keyName.GetHashCode(), each
        /// CacheItem holding JSON and expiry; every access in this class sits inside a _locker
        /// scope.
        /// </summary>
        private readonly SpawnLockable<Dictionary<S, Dictionary<int, CacheItem>>> _cacheItemsByScopeId = new SpawnLockable<Dictionary<S, Dictionary<int, CacheItem>>>();
        /// <summary>
        /// Expiry used whenever a caller passes no duration; an entry set at 10:00 with the default
        /// expires at 10:30 UTC.
        /// </summary>
        private TimeSpan _cacheDuration = TimeSpan.FromMinutes(30);
        /// <summary>
        /// Null until the first Set, then the UTC time of the last sweep or Reset; Cleanup measures
        /// its interval from here.
        /// </summary>
        private DateTime? _cleanupTimestampUtc = null;
        private string _name = "NoName(tm)";

        private readonly TimeSpan _cleanUpInterval = TimeSpan.FromMinutes(15);

        /// <summary>
        /// Write-only; expiry is computed at Set time, so changing this leaves already stored
        /// entries with their old expiry.
        /// </summary>
        public TimeSpan CacheDuration
        {
            set => _cacheDuration = value;
        }

        public string Name { get => _name; set => _name = value; }

        /// <summary>
        /// Returns null for an unknown scope, an unknown key or an entry whose expiry has passed;
        /// expired entries stay stored until Cleanup removes them.
        /// </summary>
        public bool? Get(S scopeId, string keyName)
        {
            bool? result = null;

            using (_locker.GetReadLock())
            {
                var cacheItemForUser = _cacheItemsByScopeId.Value.GetValueOrNull(scopeId);
                CacheItem cacheItem = cacheItemForUser?.GetValueOrNull(keyName.GetHashCode());
                if (cacheItem is object && DateTime.UtcNow < cacheItem.ExpireTimeUtc)
                    result = cacheItem.Value.FromJson<bool>();
            }

            return result;
        }

        public void Set(S scopeId, string keyName, bool value, TimeSpan? expireDuration = null)
        {
            using (_locker.GetWriteLock())
            {
                var cacheItemForUser = _cacheItemsByScopeId.Value.GetValueOrNull(scopeId);
                if (cacheItemForUser == null)
                    _cacheItemsByScopeId.Value[scopeId] = cacheItemForUser = new Dictionary<int, CacheItem>();

                // Replaces any earlier entry under the same key and restarts its expiry from now.
                cacheItemForUser[keyName.GetHashCode()] = new CacheItem {
                    ExpireTimeUtc = DateTime.UtcNow.Add(expireDuration ?? _cacheDuration),
                    Value = value.ToJson(),
                };

                // Runs inside the write lock because it may remove entries and whole scopes from
                // the shared dictionaries.
                Cleanup();
            }
        }

        /// <summary>
        /// Lookup and store use separate lock scopes, so two callers missing at once may both run
        /// setDelegate, and the later Set replaces the earlier entry; here the scope id is
        /// validated only inside Set, after setDelegate has run.
        /// </summary>
        public T GetOrSet<T>(S scopeId, string keyName, Func<S, T> setDelegate) where T : class
        {
            var (cachedItem, hit) = InternalGet<T>(scopeId, keyName);

            if (hit)
                return cachedItem;

            var itemToCache = setDelegate(scopeId);

            Set(scopeId, keyName, itemToCache, null);

            return itemToCache;
        }

        public T GetOrSet<T>(S scopeId, string keyName, TimeSpan expireDuration, Func<S, T> setDelegate) where T : class
        {
            var (cachedItem, hit) = InternalGet<T>(scopeId, keyName);

            if (hit)
                return cachedItem;

            var itemToCache = setDelegate(scopeId);
            
            // The explicit expireDuration overrides _cacheDuration for this entry only.
            Set(scopeId, keyName, itemToCache, expireDuration);

            return itemToCache;
        }

        public async Task<bool> GetOrSetAsync(S scopeId, string keyName, Func<S, Task<bool>> setDelegate)
        {
            var (cachedItem, hit) = InternalGetBool(scopeId, keyName);

            // A hit whose value is null comes back as false.
            if (hit)
                return cachedItem ?? default;

            // Checked before awaiting setDelegate, so an invalid scope id throws without running
            // it.
            ValidateScopeId(scopeId);

            var itemToCache = await setDelegate(scopeId);
            
            Set(scopeId, keyName, itemToCache);

            return itemToCache;
        }

        public async Task<bool> GetOrSetAsync(S scopeId, string keyName, TimeSpan expireDuration, Func<S, Task<bool>> setDelegate)
        {
            var (cachedItem, hit) = InternalGetBool(scopeId, keyName);

            if (hit)
                return cachedItem ?? default;

            ValidateScopeId(scopeId);

            var itemToCache = await setDelegate(scopeId);
            
            Set(scopeId, keyName, itemToCache, expireDuration);

            return itemToCache;
        }

        public async Task<T> GetOrSetAsync<T>(S scopeId, string keyName, TimeSpan expireDuration, Func<S, Task<T>> setDelegate) where T : class
        {
            var (cachedItem, hit) = InternalGet<T>(scopeId, keyName);

            if (hit)
                return cachedItem;

            ValidateScopeId(scopeId);

            var itemToCache = await setDelegate(scopeId);

            Set(scopeId, keyName, itemToCache, expireDuration);

            return itemToCache;
        }

        public async Task<T> GetOrSetAsync<T>(S scopeId, string keyName, Func<S, Task<T>> setDelegate) where T : class
        {
            var (cachedItem, hit) = InternalGet<T>(scopeId, keyName);

            if (hit)
                return cachedItem;

            ValidateScopeId(scopeId);

            var itemToCache = await setDelegate(scopeId);

            Set(scopeId, keyName, itemToCache, null);

            return itemToCache;
        }

        public T Get<T>(S scopeId, string keyName) where T : class
        {
            T result = null;

            using (_locker.GetReadLock())
            {
                var cacheItemForUser = _cacheItemsByScopeId.Value.GetValueOrNull(scopeId);
                CacheItem cacheItem = cacheItemForUser?.GetValueOrNull(keyName.GetHashCode());
                if (cacheItem is object && DateTime.UtcNow < cacheItem.ExpireTimeUtc)
                    result = cacheItem.Value.FromJson<T>();
            }

            return result;
        }

        /// <summary>
        /// Validates before taking the write lock, so an invalid scope id throws without touching
        /// the cache.
        /// </summary>
        public void Set<T>(S scopeId, string keyName, T value, TimeSpan? expireDuration) where T : class
        {
            ValidateScopeId(scopeId);
            using (_locker.GetWriteLock())
            {
                var cacheItemForUser = _cacheItemsByScopeId.Value.GetValueOrNull(scopeId);
                if (cacheItemForUser == null)
                    _cacheItemsByScopeId.Value[scopeId] = cacheItemForUser = new Dictionary<int, CacheItem>();

                cacheItemForUser[keyName.GetHashCode()] = new CacheItem {
                    ExpireTimeUtc = DateTime.UtcNow.Add(expireDuration ?? _cacheDuration),
                    Value = value.ToJson(),
                };

                Cleanup();
            }
        }

        /// <summary>
        /// The first call only records the time; later calls sweep only when more than
        /// _cleanUpInterval has passed since the stamp. For example, with a stamp at 10:00, a Set
        /// at 10:10 skips the sweep, while one at 10:16 sweeps and restamps.
        /// </summary>
        private void Cleanup()
        {
            DateTime nowUtc = DateTime.UtcNow;

            if (!_cleanupTimestampUtc.HasValue)
            {
                _cleanupTimestampUtc = nowUtc;
            }
            else if (nowUtc.Subtract(_cleanupTimestampUtc.Value) > _cleanUpInterval)
            {
                var emptyScopes = new List<S>();

                foreach (var pair in _cacheItemsByScopeId.Value)
                {
                    var numberOfDeletedScopeEntries = pair.Value.RemoveAll(x => nowUtc > x.Value.ExpireTimeUtc);
                    // A scope is dropped only when this pass removed entries and left it empty;
                    // the removal happens after the loop, outside the enumeration.
                    if (numberOfDeletedScopeEntries > 0 && pair.Value.Count == 0)
                        emptyScopes.Add(pair.Key);
                }

                foreach (var scope in emptyScopes)
                {
                    _cacheItemsByScopeId.Value.Remove(scope);
                }

                _cleanupTimestampUtc = nowUtc;
            }
        }

        /// <summary>
        /// The base rule rejects only a null scope id; when S is a non-nullable value type the
        /// comparison is always false and nothing throws.
        /// </summary>
        protected virtual void ValidateScopeId(S scopeId)
        {
            if (scopeId == null)
                throw new Exception("Scope ID is NULL for " + Name);
        }

        /// <summary>
        /// Drops every entry of one scope at once; an unknown scope id leaves the cache unchanged.
        /// </summary>
        public void Invalidate(S scopeId)
        {
            using (_locker.GetWriteLock())
            {
                _cacheItemsByScopeId.Value.Remove(scopeId);
            }
        }

        public void Reset()
        {
            using (_locker.GetWriteLock())
            {
                _cacheItemsByScopeId.Value.Clear();
                // Restamping pushes the next sweep a full interval past the reset.
                _cleanupTimestampUtc = DateTime.UtcNow;
            }
        }

        /// <summary>
        /// Reports a hit separately from the value, so an unexpired entry that deserializes to null
        /// still counts as a hit and callers skip setDelegate.
        /// </summary>
        private (T, bool) InternalGet<T>(S scopeId, string keyName) where T : class
        {
            T result = default;
            bool hit = false;

            using (_locker.GetReadLock())
            {
                var cacheItemForUser = _cacheItemsByScopeId.Value.GetValueOrNull(scopeId);
                if (cacheItemForUser is object && cacheItemForUser.TryGetValue(keyName.GetHashCode(), out CacheItem cacheItem) && DateTime.UtcNow < cacheItem.ExpireTimeUtc) {
                    result = cacheItem.Value.FromJsonIfNotNullOrEmpty<T>();
                    hit = true;
                }
            }

            return (result, hit);
        }

        /// <summary>
        /// Bool counterpart of InternalGet, used by the bool GetOrSetAsync overloads.
        /// </summary>
        private (bool?, bool) InternalGetBool(S scopeId, string keyName)
        {
            bool? result = default;
            bool hit = false;

            using (_locker.GetReadLock())
            {
                var cacheItemForUser = _cacheItemsByScopeId.Value.GetValueOrNull(scopeId);
                if (cacheItemForUser is object && cacheItemForUser.TryGetValue(keyName.GetHashCode(), out CacheItem cacheItem) && DateTime.UtcNow < cacheItem.ExpireTimeUtc) {
                    result = cacheItem.Value.FromJsonOrDefault<bool>();
                    hit = true;
                }
            }

            return (result, hit);
        }
    }

    /// <summary>
    /// One stored entry: the value as a JSON string plus its absolute UTC expiry; reads treat it as
    /// live while UtcNow is before ExpireTimeUtc.
    /// </summary>
    internal class CacheItem
    {
        public string Value { get; set; }
        public DateTime ExpireTimeUtc { get; set; }
    }

    public class ScopedGuidCache : ScopedCache<Guid?>, IScopedGuidCache
    {
        /// <summary>
        /// Stricter than the base: a null id and default(Guid) both throw, with the id and Name in
        /// the message.
        /// </summary>
        protected override void ValidateScopeId(Guid? scopeId)
        {
            if (scopeId is null || scopeId.Value == default(Guid))
                throw new Exception($"Invalid scope ID '{scopeId}' for {Name}");
        }
    }
}
