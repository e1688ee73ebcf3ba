/*
 * Cache contract partitioned by scope ids of type S. Bool and reference-type values are stored per
 * scope under key names, with an optional expiry. Invalidate drops one scope and Reset drops
 * everything. IScopedGuidCache fixes S to Guid?.
 */
using System;

namespace Veltelio.Utils.CommonStd.Caching
{
    public interface IScopedCache<S>
    {
        // Struct
        Nullable<bool> Get(S scopeId, string keyName);
        void Set(S scopeId, string keyName, bool value, Nullable<TimeSpan> expireDuration = null);

        // Class 
        T Get<T>(S scopeId, string keyName) where T: class;
        void Set<T>(S scopeId, string keyName, T value, Nullable<TimeSpan> expireDuration = null) where T : class;

        // Global
        void Invalidate(S scopeId);
        void Reset();
    }
}

namespace Veltelio.Utils.CommonStd.Caching
{
    /// <summary>
    /// Scoped cache keyed by a Guid scope.
    /// </summary>
    public interface IScopedGuidCache : IScopedCache<Guid?>
    {
    }
}
