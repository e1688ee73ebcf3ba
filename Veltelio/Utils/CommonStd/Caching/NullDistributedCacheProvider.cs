/*
 * An IDistributedCacheProvider that keeps nothing: both getters return null, and writes are
 * dropped.
 */
using System;

namespace Veltelio.Utils.CommonStd.Caching;

public class NullDistributedCacheProvider : IDistributedCacheProvider
{
    public bool Init()
    {
        // Reporting success lets DistributedCache.Init adopt this provider instead of falling back
        // to memory.
        return true;
    }

    public T Get<T>(string key) where T : class
    {
        return default(T);
    }

    public T? GetNullable<T>(string key) where T : struct
    {
        return default(T?);
    }

    public void Set(string key, object value, TimeSpan expireDuration)
    {
    }

    public void Remove(string key)
    {
    }
}
