using System;
using System.Threading.Tasks;
using Veltelio.Utils.CommonStd.Logging;


namespace Veltelio.Utils.CommonStd.Caching;

/// <summary>
/// Shared cache keyed only by the tenant prefix. No component name is added, so components of
/// the same tenant share keys.
/// </summary>
public static class DistributedCache
{
    static DistributedCache()
    {
        _cacheProvider = new MemoryDistributedCacheProvider();
    }

    /// <summary>
    /// Init the distributed caching mechanism with the custom provider.
    /// </summary>
    /// <param name="primaryDistributedCacheProvider">provider used for caching</param>
    public static void Init(IDistributedCacheProvider primaryDistributedCacheProvider)
    {
        // A null provider leaves the current provider in place.
        if (primaryDistributedCacheProvider != null)
        {
            if (primaryDistributedCacheProvider.Init())
            {
                _cacheProvider = primaryDistributedCacheProvider;

                Logger.Info($"Configured distributed cache as {primaryDistributedCacheProvider.GetType().Name}");
                return;
            }
            else
            {
                // If the given provider fails Init, a fresh in-memory provider replaces whatever
                // was configured before.
                _cacheProvider = new MemoryDistributedCacheProvider();
                _cacheProvider.Init();
            }

            Logger.Info($"Configured distributed cache as MemoryDistributedCacheProvider");
        }
    }

    /// <summary>
    /// Sets the value in the distributed cache against the entryKey
    /// </summary>
    /// <param name="key">Cache entry key</param>
    /// <param name="value">Cache entry value</param>
    /// <param name="expireDuration">Duration for which the entry is persisted</param>
    public static void Set(string key, object value, TimeSpan expireDuration)
    {
        // For tenant "abc" and key "job", the key is "3:abc:job".
        _cacheProvider.Set(key: TenantKey(key), value, expireDuration);
    }

    /// <summary>
    /// Gets the distributed cache value against key
    /// </summary>
    /// <param name="key">Cache entry key</param>
    /// <returns>Value found in distributed cache, returns default(T) if none found</returns>
    public static T Get<T>(string key) where T : class
    {
        return _cacheProvider.Get<T>(TenantKey(key));
    }

    /// <summary>
    /// Gets the distributed cache value against key
    /// </summary>
    /// <param name="key">Cache entry key</param>
    /// <returns>Value found in distributed cache, returns default(T) if none found</returns>
    public static T? GetNullable<T>(string key) where T : struct
    {
        return _cacheProvider.GetNullable<T>(TenantKey(key));
    }

    /// <summary>
    /// Gets the distributed cache value against key. If not found set it
    /// </summary>
    /// <param name="key">Cache entry key</param>
    /// <param name="expireDuration">Duration for which the entry is persisted</param>
    /// <param name="setDelegate">Delegate to set the cache value against the key</param>
    /// <returns>Value found in distributed cache, returns value from setDelegate if none found</returns>
    public static T GetOrSet<T>(string key, TimeSpan expireDuration, Func<T> setDelegate) where T : class
    {
        var value = Get<T>(key);

        if (value == null)
        {
            value = setDelegate.Invoke();
            // Null results are not stored, so the delegate runs again on the next miss.
            if (value != null)
            {
                Set(key, value, expireDuration);
            }
        }

        return value;
    }

    /// <summary>
    /// Gets the distributed cache value against key. If not found set it
    /// </summary>
    /// <param name="key">Cache entry key</param>
    /// <param name="expireDuration">Duration for which the entry is persisted</param>
    /// <param name="setDelegate">Delegate to async set the cache value against the key</param>
    /// <returns>Value found in distributed cache, returns value from setDelegate if none found</returns>
    public static async Task<T> GetOrSetAsync<T>(string key, TimeSpan expireDuration, Func<Task<T>> setDelegate) where T : class
    {
        var value = Get<T>(key);
        if (value == null)
        {
            value = await setDelegate.Invoke();
            if (value != null)
            {
                Set(key, value, expireDuration);
            }
        }

        return value;
    }

    /// <summary>
    /// Removes cache entry from disributed cache
    /// </summary>
    /// <param name="key">Key of the entry to remove</param>
    public static void Remove(string key)
    {
        _cacheProvider.Remove(TenantKey(key));
    }

    private static string TenantKey(string key)
    {
        var tenant = $"{OperationContext.OperationContext.TenantId}";
        return $"{tenant.Length}:{tenant}:{key}";
    }

    private static IDistributedCacheProvider _cacheProvider;
}
