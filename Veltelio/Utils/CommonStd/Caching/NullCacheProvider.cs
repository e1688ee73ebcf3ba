/*
 * An ICacheProvider that keeps nothing: Get always returns null, and Set, Remove and Reset do
 * nothing.
 */
using System;

namespace Veltelio.Utils.CommonStd.Caching;

public class NullCacheProvider : ICacheProvider
{
    public object Get(string key)
    {
        return null;
    }

    public void Set(string key, object value, TimeSpan expireDuration)
    {
    }

    public void Remove(string key)
    {
    }

    public void Reset()
    {
    }
}
