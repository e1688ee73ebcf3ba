using System;
using System.Threading.Tasks;


namespace Veltelio.Utils.CommonStd.Caching;
/// <summary>
/// Process-wide local cache. Every key is prefixed with the length-delimited component name and
/// current tenant id, so tenants and components do not see each other's entries.
/// </summary>
public static class Caching
{
    static Caching()
    {
        _cacheProvider = new DefaultCacheProvider();
    }

    /// <summary>
    /// Init the caching mechanism
    /// </summary>
    /// <param name="componentName">Component name to be use as cache key prefix</param>
    /// <param name="provider">Caching provider used for caching</param>
    public static void Init(string componentName, ICacheProvider provider = null)
    {
        _componentName = componentName;
        if (provider is not null)
        {
            _cacheProvider = provider;
        }
    }

    /// <summary>
    /// Gets the cached value for the given key.
    /// </summary>
    /// <param name="key">The key of the cached item</param>
    /// <returns>Return the cached information or null</returns>
    public static object Get(string key)
    {
        // For component "Orders", tenant "t1" and key "u7", the stored key is
        // "6:Orders2:t1u7".
        return _cacheProvider.Get(BuildKey(key));
    }

    /// <summary>
    /// Gets the cached value for the given key. If not found, calculates using the set delegate
    /// </summary> 
    /// <param name="key">Key of the cached item</param>
    /// <param name="expireDuration">Duration of cache expire</param>
    /// <param name="setDelegate">Delegate to set the cached value for corresponding key</param>
    /// <returns>Returns the cached value</returns>
    public static object GetOrSet(string key, TimeSpan expireDuration, Func<object> setDelegate)
    {
        var value = Get(key);

        if (value == null)
        {
            // A null result from the delegate is not stored, so the delegate runs again on the
            // next call.
            value = setDelegate.Invoke();
            if (value != null)
            {
                Set(key, value, expireDuration);
            }
        }

        return value;
    }

    /// <summary>
    /// Sets the cache value for the give key
    /// </summary>
    /// <param name="key">The key of the cached item</param>
    /// <param name="value">The value of the cached item</param>
    /// <param name="expireDuration">The expiry duration of the cached value</param>
    /// <remarks>Use <code>TimeSpan.MaxValue</code> for never expires</remarks>
    public static void Set(string key, object value, TimeSpan expireDuration)
    {
        _cacheProvider.Set(BuildKey(key), value, expireDuration);
    }

    /// <summary>
    /// Gets the cached value for the given key.
    /// </summary>
    /// <param name="key">The key of the cached item</param>
    /// <returns>Return the cached information or null</returns>
    public static T Get<T>(string key)
    {
        return (T)Get(key);
    }

    /// <summary>
    /// Gets the cached value for the given key. If not found, calculates using the set delegate
    /// </summary> 
    /// <param name="key">Key of the cached item</param>
    /// <param name="expireDuration">Duration of cache expire</param>
    /// <param name="setDelegate">Delegate to set the value for corresponding key if cached value is not found</param>
    /// <returns>Returns the cached value</returns>
    public static T GetOrSet<T>(string key, TimeSpan expireDuration, Func<T> setDelegate)
    {
        var value = Get(key);
        if (value == null)
        {
            value = setDelegate.Invoke();
            // Unlike the non-generic overload, a null result is passed to Set. With the default
            // provider that removes the entry.
            Set(key, value, expireDuration);
        }
        return (T)value;
    }

    /// <summary>
    /// Gets the cached value for the given key. If not found, calculates using the set delegate async
    /// </summary> 
    /// <param name="key">Key of the cached item</param>
    /// <param name="expireDuration">Duration of cache expire</param>
    /// <param name="setDelegate">Delegate to async set the value for corresponding key if cached value is not found</param>
    /// <returns>Returns the cached value</returns>
    public static async Task<T> GetOrSetAsync<T>(string key, TimeSpan expireDuration, Func<Task<T>> setDelegate)
    {
        var value = Get(key);
        if (value == null)
        {
            value = await setDelegate.Invoke();
            // Same as the sync version: a null result still goes to Set.
            Set(key, value, expireDuration);
        }

        return (T)value;
    }

    /// <summary>
    /// Removes entry from cache for key
    /// </summary>
    /// <param name="key">The key of the cached item</param>
    public static void Remove(string key)
    {
        _cacheProvider.Remove(BuildKey(key));
    }

    /// <summary>
    /// Reset the caching mechanism
    /// </summary>
    public static void Reset()
    {
        // Reset acts on the whole provider, not just the current tenant or component.
        _cacheProvider.Reset();
    }

    private static string BuildKey(string key)
    {
        var component = _componentName ?? string.Empty;
        var tenant = Veltelio.Utils.CommonStd.OperationContext.OperationContext.TenantId.ToString();
        return component.Length + ":" + component + tenant.Length + ":" + tenant + key;
    }

    private static ICacheProvider _cacheProvider;
    private static string _componentName;
}
