using System;
using System.Collections.Generic;
using System.Linq;

namespace Veltelio.Utils.CommonStd.FromCommon.Comparison
{
    /// <summary>
    /// Compares dictionaries by key set and per-key value, ignoring enumeration order; two nulls
    /// are equal, one null is not.
    /// </summary>
    public class DictionaryEquality<TKey, TValue> : EqualityComparer<IDictionary<TKey, TValue>>
    {
        private static readonly IEqualityComparer<TValue> ValueComparer = EqualityComparer<TValue>.Default;
        private static readonly Type ValueType = typeof (TValue);
        private static volatile DictionaryEquality<TKey, TValue> _defaultComparer;

        public static DictionaryEquality<TKey, TValue> Default
        {
            get
            {
                // A race can build two instances; either works because the comparer holds no
                // state.
                DictionaryEquality<TKey, TValue> comparer = _defaultComparer;
                if (comparer == null)
                {
                    comparer = new DictionaryEquality<TKey, TValue>();
                    _defaultComparer = comparer;
                }
                return comparer;
            }
        }

        public override bool Equals(IDictionary<TKey, TValue> x, IDictionary<TKey, TValue> y)
        {
            if (ReferenceEquals(x, y))
            {
                return true;
            }
            if (x == null || y == null)
            {
                return false;
            }

            // Equal counts plus every key of x found in y means the key sets match, so y needs no
            // second pass.
            if (x.Count != y.Count)
                return false;

            foreach (KeyValuePair<TKey, TValue> kvp in x)
            {
                TValue other;
                if (!y.TryGetValue(kvp.Key, out other))
                    return false;

                if (!ValueComparer.Equals(kvp.Value, other))
                {
                    // somewhere along the line something gets boxed as long and tries to convert to int, on cloning. annoying
                    if (ValueType == typeof (object))
                    {
                        try
                        {
                            // Only for object values: converts y's value to the runtime type of
                            // x's, so a boxed long and a boxed int of equal value compare equal. A
                            // null value in x is never equal to a non-null one.
                            if (kvp.Value == null)
                                return false;
                            TValue newItem = (TValue) Convert.ChangeType(other, kvp.Value.GetType());
                            if (!ValueComparer.Equals(kvp.Value, newItem))
                                return false;
                        }
                        catch (InvalidCastException)
                        {
                            return false;
                        }
                        catch (OverflowException)
                        {
                            return false;
                        }
                        catch (FormatException)
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
            }

            return true;
        }


        public override int GetHashCode(IDictionary<TKey, TValue> obj)
        {
            // The hashes of the keys and of the values are sorted so that insertion order does not
            // change the hash, whatever the types; a null value hashes as 0.
            int keysHash = HashHelper.CombineHash(obj.Keys.Select(x => x.GetHashCode()).OrderBy(x => x));
            int valuesHash = HashHelper.CombineHash(obj.Values.Select(x => x?.GetHashCode() ?? 0).OrderBy(x => x));

            return HashHelper.CombineHash(keysHash, valuesHash);
        }
    }
}
