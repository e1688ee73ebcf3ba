/*
 * Keeps one Regex per pattern string in a static dictionary guarded by a lock, and every helper
 * goes through Spawn. Each Regex is compiled, case-insensitive and culture-invariant, with no
 * match timeout, and no entry is ever removed.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Veltelio.Utils.CommonStd {
    public static class RegexCache {
        public static Match Match(string input, string pattern) {
            return Spawn(pattern).Match(input);
        }

        public static bool Match(string input, string pattern, out Match match) {
            match = Spawn(pattern).Match(input);
            return match.Success;
        }

        public static string Replace(string input, string pattern, string replacement) {
            return Spawn(pattern).Replace(input, replacement);
        }

        public static bool IsMatch(string input, string pattern) {
            return Spawn(pattern).IsMatch(input);
        }


        /// <summary>
        /// Keys compare ordinally, so patterns that differ only in letter case get separate
        /// entries.
        /// </summary>
        private static readonly Dictionary<string, Regex> Store = new Dictionary<string, Regex>(StringComparer.Ordinal);

        public static Regex Spawn(string pattern) {
            // Lookup and insert share one lock, so two threads can't both build a Regex for the
            // same new pattern.
            lock (Store)
                return Store.TryGetValue(pattern, out var regex) ? regex : Store[pattern] = new Regex(pattern, RegexOptions.Compiled | RegexOptions.CultureInvariant | RegexOptions.IgnoreCase, Regex.InfiniteMatchTimeout);
        }
    }
}
