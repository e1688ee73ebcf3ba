using System;
using Microsoft.Extensions.Caching.Distributed;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Options;
using Veltelio.Utils.CommonStd.Logging;

namespace Veltelio.Utils.CommonStd.Caching;

public class MemoryDistributedCacheProvider : IDistributedCacheProvider
{
    private static readonly IDistributedCache Cache = new MemoryDistributedCache(new OptionsWrapper<MemoryDistributedCacheOptions>(new MemoryDistributedCacheOptions()));

    /// <summary>
    /// Implementation for the distributed caching init
    /// </summary>
    public bool Init()
    {
        // Always succeeds, which is why it can serve as the fallback when another provider fails
        // Init.
        return true;
    }

    /// <summary>
    /// Implementation for the distributed caching get value
    /// </summary>
    /// <typeparam name="T">The type of value to get</typeparam>
    /// <param name="key">Cache entry key</param>
    /// <returns></returns>
    public T Get<T>(string key) where T : class
    {
        var byteObject = Cache.Get(GenerateKey(key));

        if (byteObject == null)
        {
            // A missing entry gives null.
            return default(T);
        }

        return byteObject.FromByteArray<T>();
    }

    /// <summary>
    /// Implementation for the distributed caching get nullable value
    /// </summary>
    /// <typeparam name="T">The type of value to get</typeparam>
    /// <param name="key">Cache entry key</param>
    /// <returns></returns>
    public T? GetNullable<T>(string key) where T : struct
    {
        var byteObject = Cache.Get(GenerateKey(key));

        if (byteObject == null)
        {
            return default(T?);
        }

        return byteObject.FromByteArrayNullable<T>();
    }

    /// <summary>
    /// Implementation for the distributed caching set value
    /// </summary>
    /// <param name="key">Cache entry key</param>
    /// <param name="value">Value to set</param>
    /// <param name="expireDuration">Duration for which the entry is persisted</param>
    public void Set(string key, object value, TimeSpan expireDuration)
    {
        // Both extremes are rejected, so entries here cannot be made to never expire.
        if (expireDuration == TimeSpan.MinValue || expireDuration == TimeSpan.MaxValue)
        {
            throw new System.Exception($"Distributed cache item duration not set properly for key: '{key}'");
        }

        var generatedKey = GenerateKey(key);

        // Values are stored as JSON bytes. Storing null removes the entry.
        if (value != null)
        {
            Cache.Set(generatedKey, value.ToByteArray(), new DistributedCacheEntryOptions() { AbsoluteExpirationRelativeToNow = expireDuration });
        }
        else
        {
            Cache.Remove(generatedKey);
        }
    }

    /// <summary>
    /// Removes cache entry against the key
    /// </summary>
    /// <param name="key">Cache entry key</param>
    public void Remove(string key)
    {
        Cache.Remove(GenerateKey(key));
    }

    public static string GenerateKey(string originalKey)
    {
        return originalKey;
    }
}
