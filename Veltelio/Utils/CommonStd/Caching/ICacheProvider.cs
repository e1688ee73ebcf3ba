/*
 * Object cache contract keyed by string: get, set with an expiry, remove one key, or reset all.
 */
using System;

namespace Veltelio.Utils.CommonStd.Caching
{
    public interface ICacheProvider
    {
        object Get(string key);
        void Set(string key, Object value, TimeSpan expireDuration);
        void Remove(string key);
        void Reset();
    }
}
