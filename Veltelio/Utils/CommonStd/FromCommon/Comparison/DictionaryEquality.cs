using System.Collections.Generic;

namespace Veltelio.Utils.CommonStd.FromCommon.Comparison
{
    /// <summary>
    /// Provides a convenient way to create IEqualityComparer&lt;KeyValuePair&lt;T,U>>
    /// where CreateComparer cannot accept a particular type argument.
    /// </summary>
    public static class DictionaryEquality
    {
        /// <summary>
        /// Creates a comparer which can be used to easily compare dictionaries based 
        /// on their contents.
        /// </summary>
        /// <typeparam name="TKey">Key type of dictionary</typeparam>
        /// <typeparam name="TValue">Value type of dictionary</typeparam>
        /// <param name="ignore">Ignored</param>
        public static DictionaryEquality<TKey, TValue> CreateComparer<TKey, TValue>(
            this IDictionary<TKey, TValue> ignore)
        {
            // The dictionary argument only supplies type inference; its contents are never read.
            return DictionaryEquality<TKey, TValue>.Default;
        }
    }
}
