using System;
using Microsoft.Extensions.Caching.Memory;
using Veltelio.Utils.CommonStd.Logging;

namespace Veltelio.Utils.CommonStd.Caching;

/// <summary>
/// The cache is static, so every instance of this provider shares one MemoryCache.
/// </summary>
public class DefaultCacheProvider : ICacheProvider
{
    private static readonly MemoryCache Cache = new(new MemoryCacheOptions());

    /// <summary>
    /// Gets cache value from cache provider
    /// </summary>
    /// <param name="key">cache key to get the value</param>
    /// <returns>cached value stored against the cache key</returns>
    public object Get(string key)
    {
        return Cache.Get(GenerateKey(key));
    }

    /// <summary>
    /// Adds the value to cache against key
    /// </summary>
    /// <param name="key">Cache entry key</param>
    /// <param name="value">value to add in cache</param>
    /// <param name="expireDuration">Duration for which cache entry will persist</param>
    public void Set(string key, object value, TimeSpan expireDuration)
    {
        // MinValue is treated as "duration not set" and rejected rather than stored already
        // expired.
        if (expireDuration == TimeSpan.MinValue)
            throw new System.Exception($"Cache item duration not set properly for key: '{key}'");

        // MaxValue means never expire. Adding it to UtcNow would overflow DateTimeOffset, so the
        // absolute maximum is used instead.
        var cacheExpireDuration = expireDuration == TimeSpan.MaxValue
            ? DateTimeOffset.MaxValue
            : DateTimeOffset.UtcNow.Add(expireDuration);

        var generatedKey = GenerateKey(key);
        // Storing null is treated as a removal.
        if (value != null)
        {
            Cache.Set(generatedKey, value, cacheExpireDuration);
        }
        else
        {
            Cache.Remove(generatedKey);
        }
    }

    /// <summary>
    /// Removes cache entry against key
    /// </summary>
    /// <param name="key">Cache entry key</param>
    public void Remove(string key)
    {
        Cache.Remove(GenerateKey(key));
    }

    /// <summary>
    /// Resets memory cache
    /// </summary>
    public void Reset()
    {
        // This compacts far beyond the full size, so every entry for every tenant and component is
        // evicted.
        Cache.Compact(100);
        Logger.Warning("Cleared memory cache");
    }

    public static string GenerateKey(string originalKey)
    {
        return originalKey;
    }
}
