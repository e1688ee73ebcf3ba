/*
 * Treats two references as equal only when they point to the same object, ignoring any Equals or
 * GetHashCode overrides.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Veltelio.Utils.CommonStd.FromCommon.Comparison
{
    public class ObjectReferenceEqualityComparer<T> : EqualityComparer<T> where T : class
    {
        private static IEqualityComparer<T> _defaultComparer;

        public static IEqualityComparer<T> Default
        {
            // Created lazily without a lock; concurrent first calls may each create an instance,
            // and these behave alike since the class holds no state.
            get { return _defaultComparer ?? (_defaultComparer = new ObjectReferenceEqualityComparer<T>()); }
        }

        public override bool Equals(T x, T y)
        {
            return (ReferenceEquals(x, y));
        }

        public override int GetHashCode(T obj)
        {
            return RuntimeHelpers.GetHashCode(obj);
        }
    }
}
