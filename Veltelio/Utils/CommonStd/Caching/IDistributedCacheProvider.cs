/*
 * Distributed cache contract with a bool-returning Init step; reference types come back through
 * Get, and value types through GetNullable as nullable.
 */
using System;

namespace Veltelio.Utils.CommonStd.Caching
{
    public interface IDistributedCacheProvider
    {
        bool Init();
        T Get<T>(string key) where T : class;
        Nullable<T> GetNullable<T>(string key) where T : struct;
        void Set(string key, object value, TimeSpan expireDuration);
        void Remove(string key);
    }
}
