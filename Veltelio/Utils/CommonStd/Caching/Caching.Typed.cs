using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace Veltelio.Utils.CommonStd.Caching;

/// <summary>
/// Typed wrapper over the static Caching class. Keys get an optional "name_" prefix on top of
/// Caching's component and tenant prefix.
/// </summary>
public class Caching<TKey, TCacheType>
    where TCacheType : class
{
    private readonly TimeSpan _defaultDuration;
    private readonly string _defaultPrefix;

    /// <summary>
    /// A caching entry with default duration = 1 minute
    /// </summary>
    public Caching()
        : this(string.Empty, TimeSpan.FromMinutes(1))
    {
    }

    /// <summary>
    /// A caching entry with provided duration
    /// </summary>
    /// <param name="duration">The default duration for entries</param>
    public Caching(TimeSpan duration)
        : this(string.Empty, duration)
    {
    }

    /// <summary>
    /// Create an instance of 'Caching'
    /// </summary>
    /// <param name="cacheName">The name of the cache</param>
    /// <param name="duration">The default duration for cache</param>
    public Caching(string cacheName, TimeSpan duration)
    {
        // With cacheName "Users" and key 42 the key becomes "Users_42". An empty or null name adds
        // no prefix, so two unnamed caches with the same key type share entries.
        if (!string.IsNullOrEmpty(cacheName))
            _defaultPrefix = $"{cacheName}_";
        else
            _defaultPrefix = string.Empty;
        // This duration is used by every overload that takes no explicit duration.
        _defaultDuration = duration;
    }

    /// <summary>
    /// Gets the cached value for the given key.
    /// </summary>
    /// <param name="key">The key of the cached item</param>
    /// <returns>Return the cached information or null</returns>
    public TCacheType Get(TKey key)
    {
        // The cast in Caching.Get throws if another user of the same full key stored a different
        // type.
        return Caching.Get<TCacheType>(MakeKey(key));
    }

    /// <summary>
    /// Sets the cache value for the give key
    /// </summary>
    /// <param name="key">The key of the cached item</param>
    /// <param name="value">The value of the cached item</param>
    public void Set(TKey key, TCacheType value)
    {
        Caching.Set(MakeKey(key), value, _defaultDuration);
    }

    /// <summary>
    /// Sets the cache value for the give key
    /// </summary>
    /// <param name="key">The key of the cached item</param>
    /// <param name="value">The value of the cached item</param>
    /// <param name="duration">The expiration duration for the cached item</param>
    public void Set(TKey key, TCacheType value, TimeSpan duration)
    {
        Caching.Set(MakeKey(key), value, duration);
    }

    /// <summary>
    /// Gets the cached value for the given key. If not found, calculates using the set delegate
    /// </summary> 
    /// <param name="key">Key of the cached item</param>
    /// <param name="setDelegate">Delegate to set the value for corresponding key if cached value is not found</param>
    /// <returns>Returns the cached value</returns>
    public TCacheType GetOrSet(TKey key, Func<TCacheType> setDelegate)
    {
        // The null-handling rules of the static generic GetOrSet apply: a null result is still
        // handed to Set.
        return Caching.GetOrSet(MakeKey(key), _defaultDuration, setDelegate);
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
        return Caching.GetOrSet(MakeKey(key), expireDuration, setDelegate);
    }

    /// <summary>
    /// Gets the cached value for the given key. If not found, calculates using the set delegate
    /// </summary> 
    /// <param name="key">Key of the cached item</param>
    /// <param name="setDelegate">Delegate to async set the value for corresponding key if cached value is not found</param>
    /// <returns>Returns the cached value</returns>
    public async Task<TCacheType> GetOrSetAsync(TKey key, Func<Task<TCacheType>> setDelegate)
    {
        return await Caching.GetOrSetAsync(MakeKey(key), _defaultDuration, setDelegate);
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
        return await Caching.GetOrSetAsync(MakeKey(key), expireDuration, setDelegate);
    }

    /// <summary>
    /// Removes cached entry with the given key
    /// </summary>
    /// <param name="key">The key of the cached entry to remove</param>
    public void Remove(TKey key)
    {
        Caching.Remove(MakeKey(key));
    }

    /// <summary>
    /// Creates complete key from entry key
    /// </summary>
    /// <param name="entryKey"></param>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private string MakeKey(TKey entryKey) =>
        $"{_defaultPrefix}{entryKey.ToString()}";
}

/// <summary>
/// String-keyed shortcut. The behaviour is identical to Caching&lt;string, TCacheType&gt;.
/// </summary>
public class Caching<TCacheType> : Caching<string, TCacheType>
    where TCacheType : class
{
    /// <summary>
    /// A caching entry with default duration = 1 minute
    /// </summary>
    public Caching()
        : base(string.Empty, TimeSpan.FromMinutes(1))
    {
    }

    /// <summary>
    /// A caching entry with provided duration
    /// </summary>
    /// <param name="duration">The default duration for entries</param>
    public Caching(TimeSpan duration)
        : base(string.Empty, duration)
    {
    }

    /// <summary>
    /// Create an instance of 'Caching'
    /// </summary>
    /// <param name="cacheName">The name of the cache</param>
    /// <param name="duration">The default duration for cache</param>
    public Caching(string cacheName, TimeSpan duration)
        : base(cacheName, duration)
    {
    }
}
