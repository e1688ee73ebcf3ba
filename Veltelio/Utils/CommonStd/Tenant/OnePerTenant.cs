/*
 * Holds one lazily created T for each tenant id, taken from the ambient OperationContext.TenantId
 * unless it is passed in. Lookups try a read lock first; on a miss they take the write lock, check
 * again and call the factory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Veltelio.Utils.CommonStd.Threading;

namespace Veltelio.Utils.CommonStd.Tenant {
    public class OnePerTenant<T> {
        private readonly Func<T> _spawn;
        private readonly SlimLockable<Dictionary<Guid, T>> _store = new SpawnLockable<Dictionary<Guid, T>>();

        public OnePerTenant(Func<T> spawn) {
            _spawn = spawn;
        }

        public T Value {
            get => GetForTenant();
            set {
                // A missing tenant id throws instead of storing the value under a default key.
                var tenantId = OperationContext.OperationContext.TenantId ?? throw new Exception("OperationContext.TenantId is null :(");
                using (_store.GetWriteLock()) {
                    _store.Value[tenantId] = value;
                }
            }
        }

        public T Tenant {
            get => Value;
            set => Value = value;
        }

        public T GetForTenant() {
            var tenantId = OperationContext.OperationContext.TenantId ?? throw new Exception("OperationContext.TenantId is null :(");
            using (_store.GetReadLock()) {
                if (_store.Value.TryGetValue(tenantId, out var found))
                    return found;
            }

            // The second lookup under the write lock stops two callers that both missed from each
            // creating an instance.
            using (_store.GetWriteLock()) {
                if (_store.Value.TryGetValue(tenantId, out var found))
                    return found;

                // The factory runs while the write lock is held, so a factory that reads this same
                // store waits on a lock its own caller holds.
                var spawn = _spawn();
                _store.Value[tenantId] = spawn;
                return spawn;
            }
        }

        public T GetForTenant(Guid tenantId) {
            using (_store.GetReadLock()) {
                if (_store.Value.TryGetValue(tenantId, out var found))
                    return found;
            }

            using (_store.GetWriteLock()) {
                if (_store.Value.TryGetValue(tenantId, out var found))
                    return found;

                // The sub-scope sets the context tenant to the requested id while the factory
                // runs, so the factory builds for that tenant.
                using (new OperationContext.OperationContextSubScope(tenantId: tenantId)) {
                    var spawn = _spawn();
                    _store.Value[tenantId] = spawn;
                    return spawn;
                }
            }
        }
        
        public List<T> ToList() {
            // Returns a copied list that callers can enumerate after the read lock is released.
            using (_store.GetReadLock())
                return _store.Value.Values.ToList();
        }
    }

    public class TenantStatic<T> : OnePerTenant<T> where T : new() {
        public TenantStatic() : base(() => new T()) { }
    }
}
