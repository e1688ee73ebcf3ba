using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace Veltelio.Utils.CommonStd.Caching;

/// <summary>
/// Strongly typed and distributed caching with key as string.
/// </summary>
/// <typeparam name="TCacheType">The type of the cache entry</typeparam>
public class DistributedCache<TCacheType> : DistributedCache<string, TCacheType>
    where TCacheType : class
{
    /// <summary>
    /// A caching entry with default duration = 1 minute
    /// </summary>
    public DistributedCache()
        : base(string.Empty, TimeSpan.FromMinutes(1))
    {
    }

    /// <summary>
    /// A caching entry with provided duration
    /// </summary>
    /// <param name="duration">The default duration for entries</param>
    public DistributedCache(TimeSpan duration)
        : base(string.Empty, duration)
    {
    }

    /// <summary>
    /// Create an instance of 'Caching'
    /// </summary>
    /// <param name="cacheName">The name of the cache</param>
    /// <param name="duration">The default duration for cache</param>
    public DistributedCache(string cacheName, TimeSpan duration)
        : base(cacheName, duration)
    {
    }
}

/// <summary>
/// Strongly typed and distributed caching.
/// </summary>
/// <typeparam name="TKey">The type of the key for the cache entries</typeparam>
/// <typeparam name="TCacheType">The type of the cache entry</typeparam>
public class DistributedCache<TKey, TCacheType>
    where TCacheType : class
{
    private readonly TimeSpan _defaultDuration;
    /// <summary>
    /// Every operation goes through the static DistributedCache class. Entries therefore land in
    /// its provider with its tenant prefix.
    /// </summary>
    private readonly string _defaultPrefix;

    /// <summary>
    /// A caching entry with default duration = 1 minute
    /// </summary>
    public DistributedCache()
        : this(string.Empty, TimeSpan.FromMinutes(1))
    {
    }

    /// <summary>
    /// A caching entry with provided duration
    /// </summary>
    /// <param name="duration">The default duration for entries</param>
    public DistributedCache(TimeSpan duration)
        : this(string.Empty, duration)
    {
    }

    /// <summary>
    /// Create an instance of 'Caching'
    /// </summary>
    /// <param name="cacheName">The name of the cache</param>
    /// <param name="duration">The default duration for cache</param>
    public DistributedCache(string cacheName, TimeSpan duration)
    {
        // With cacheName "Users" and key 42 the key becomes "Users_42". With an empty or null name
        // the key is used as is.
        if (!string.IsNullOrEmpty(cacheName))
        {
            _defaultPrefix = $"{cacheName}_";
        }
        else
        {
            _defaultPrefix = string.Empty;
        }
        // This duration is used by the overloads that take no explicit duration.
        _defaultDuration = duration;
    }

    /// <summary>
    /// Gets the cached value for the given key.
    /// </summary>
    /// <param name="key">The key of the cached item</param>
    /// <returns>Return the cached information or null</returns>
    public TCacheType Get(TKey key)
    {
        return DistributedCache.Get<TCacheType>(MakeKey(key));
    }

    /// <summary>
    /// Sets the cache value for the give key
    /// </summary>
    /// <param name="key">The key of the cached item</param>
    /// <param name="value">The value of the cached item</param>
    public void Set(TKey key, TCacheType value)
    {
        DistributedCache.Set(MakeKey(key), value, _defaultDuration);
    }

    /// <summary>
    /// Sets the cache value for the give key
    /// </summary>
    /// <param name="key">The key of the cached item</param>
    /// <param name="value">The value of the cached item</param>
    /// <param name="duration">The expiration duration for the cached item</param>
    public void Set(TKey key, TCacheType value, TimeSpan duration)
    {
        DistributedCache.Set(MakeKey(key), value, duration);
    }

    /// <summary>
    /// Gets the cached value for the given key. If not found, calculates using the set delegate
    /// </summary> 
    /// <param name="key">Key of the cached item</param>
    /// <param name="setDelegate">Delegate to set the value for corresponding key if cached value is not found</param>
    /// <returns>Returns the cached value</returns>
    public TCacheType GetOrSet(TKey key, Func<TCacheType> setDelegate)
    {
        // The null-handling rules of the static DistributedCache.GetOrSet apply: a null result is
        // not stored.
        return DistributedCache.GetOrSet(MakeKey(key), _defaultDuration, setDelegate);
    }

    /// <summary>
    /// Gets the cached value for the given key. If not found, calculates using the set delegate
    /// </summary> 
    /// <param name="key">Key of the cached item</param>
    /// <param name="setDelegate">Delegate to set the value for corresponding key if cached value is not found</param>
    /// <param name="expireDuration">Duration of cache expire</param>
    /// <returns>Returns the cached value</returns>
    public TCacheType GetOrSet(TKey key, TimeSpan expireDuration, Func<TCacheType> setDelegate)
    {
        return DistributedCache.GetOrSet(MakeKey(key), expireDuration, setDelegate);
    }

    /// <summary>
    /// Gets the cached value for the given key. If not found, calculates using the set delegate
    /// </summary> 
    /// <param name="key">Key of the cached item</param>
    /// <param name="setDelegate">Delegate to async set the value for corresponding key if cached value is not found</param>
    /// <returns>Returns the cached value</returns>
    public async Task<TCacheType> GetOrSetAsync(TKey key, Func<Task<TCacheType>> setDelegate)
    {
        return await DistributedCache.GetOrSetAsync(MakeKey(key), _defaultDuration, setDelegate);
    }

    /// <summary>
    /// Gets the cached value for the given key. If not found, calculates using the set delegate
    /// </summary> 
    /// <param name="key">Key of the cached item</param>
    /// <param name="setDelegate">Delegate to async set the value for corresponding key if cached value is not found</param>
    /// <param name="expireDuration">Duration of cache expire</param>
    /// <returns>Returns the cached value</returns>
    public async Task<TCacheType> GetOrSetAsync(TKey key, TimeSpan expireDuration, Func<Task<TCacheType>> setDelegate)
    {
        return await DistributedCache.GetOrSetAsync(MakeKey(key), expireDuration, setDelegate);
    }

    /// <summary>
    /// Removes cached entry with the given key
    /// </summary>
    /// <param name="key">The key of the cached entry to remove</param>
    public void Remove(TKey key)
    {
        DistributedCache.Remove(MakeKey(key));
    }

    /// <summary>
    /// Creates complete key from entry key
    /// </summary>
    /// <param name="entryKey"></param>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private string MakeKey(TKey entryKey) =>
        $"{_defaultPrefix}{entryKey}";
}
