/*
 * String extension helpers that build CSS class lists, normalize hex serials and MAC addresses,
 * parse time toggles, truncate strings and test for case-insensitive containment. Class edits
 * split the input into tokens, hold them in a HashSet so duplicates collapse, and join them with
 * single spaces. AddCssClass also stores each result in a static dictionary under a lock, so a
 * repeated pair of arguments returns the stored string. GetMacAddress is the one validator behind
 * IsValidMacAddress, ToNullMacAddress and ToMacAddress, and GetSerial does the same for
 * ToNullSerial.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Veltelio.Utils.CommonStd.Strings;

namespace Veltelio.Utils.StringValidation
{
    public static class StringValidation
    {
        /// <summary>
        /// These lengths, 17 and 12, bound the raw input before any separators are removed.
        /// </summary>
        private static readonly int MacLengthLong = "00:00:00:00:00:00".Length;
        private static readonly int MacLengthShort = "000000000000".Length;
        /// <summary>
        /// A null argument is mapped to the empty string before keying, so it shares a cache entry
        /// with an empty argument.
        /// </summary>
        private static readonly Dictionary<Tuple<string, string>, string> AddCssClassCache = new Dictionary<Tuple<string, string>, string>();

        public static string AddCssClass(this string str, string appendix)
        {
            string result;
            var key = new Tuple<string, string>(str ?? string.Empty, appendix ?? string.Empty);

            lock (AddCssClassCache)
            {
                if (!AddCssClassCache.TryGetValue(key, out result))
                {
                    var collection = new HashSet<string>();
                    if (str != null)
                        foreach (var token in str.Tokenize())
                            collection.Add(token);
                    collection.Add(appendix);
                    // Adding "b" to "a b" leaves two tokens because the set drops the duplicate,
                    // giving "a b".
                    result = string.Join(" ", collection).Trim();
                    AddCssClassCache[key] = result;
                }
            }

            return result;
        }

        public static string RemoveCssClass(this string str, string appendix)
        {
            var collection = new HashSet<string>();
            if (str != null)
                foreach (var token in str.Tokenize())
                    collection.Add(token);
            collection.Remove(appendix);
            return string.Join(" ", collection).Trim();
        }

        private static bool IsValidSerial(this string str)
        {
            // Dashes are allowed alongside hex digits, and whitespace-only input is rejected.
            return !string.IsNullOrWhiteSpace(str) && str.ToUpperInvariant().ToCharArray().All(v => v.IsHexDigit() || v.Equals('-'));
        }

        public static bool GetSerial(this string str, out string serial)
        {
            if (!IsValidSerial(str))
            {
                serial = "";
                return false;
            }

            // Only hex digits are kept, so "ab-12" becomes "AB12".
            serial = str.ToUpperInvariant().ToCharArray().Where(v => v.IsHexDigit()).ToArray().Aggregate("", (current, d) => current + d.ToString());
            return true;
        }
        
        public static string FilterAlphaNumericOnly(this string s)
        {
            return s.ToCharArray().Where(v => v.IsAlNum()).ToArray().Aggregate("", (current, d) => current + d.ToString());
        }

        public static string ToNullSerial(this string str)
        {
            return GetSerial(str, out var serial) ? serial : null;
        }

        public static bool IsValidMacAddress(this string str)
        {
            return GetMacAddress(str, out _);
        }

        public static string ToNullMacAddress(this string str)
        {
            return GetMacAddress(str, out var mac) ? mac : null;
        }

        public static string ToMacAddress(this string str)
        {
            return GetMacAddress(str, out var mac) ? mac : throw new Exception("Invalid MAC '" + str + "'");
        }

        public static bool GetMacAddress(this string str, out string mac)
        {
            mac = null;
            char[] normalTarget = new char[17];

            // Any input shorter than 12 or longer than 17 characters fails before separators are
            // stripped.
            if (str == null || str.Length > MacLengthLong || str.Length < MacLengthShort)
                return false;

            var candidate = str.Replace(":", "").Replace("-", "").ToUpperInvariant().ToCharArray();

            // Exactly 12 hex digits must remain once colons and dashes are gone.
            if (candidate.Length != MacLengthShort || candidate.Any(v => !v.IsHexDigit()))
                return false;

            int j = 0;

            for (int i = 0; i < normalTarget.Length; i++)
            {
                // A colon goes at positions 2, 5, 8, 11 and 14, so "001a2b3c4d5e" becomes
                // "00:1A:2B:3C:4D:5E".
                normalTarget[i] = ((i > 0) && (((i + 1) % 3) == 0)) ? ':' : candidate[j++];
            }

            mac = new string(normalTarget);
            return true;
        }

        public static DateTime? ToTimeToggleUtc(this string str, DateTime? old = null)
        {
            string fold = str.ToLowerInvariant();
            if (fold.Equals("null")) return null;
            // When old has a value it is returned in place of the current time.
            if (fold.Equals("now()")) return old ?? CommonStd.ClrExtensions.DbTime.UtcNow;
            // str is parsed only when old is null, so a non-null old wins over any text.
            return old ?? DateTime.Parse(str);
        }

        public static DateTime? ToTimeToggle(this string str, DateTime? old = null)
        {
            string fold = str?.ToLowerInvariant();
            // Unlike ToTimeToggleUtc, null or empty input returns null here.
            if (string.IsNullOrEmpty(fold) || fold.Equals("null")) return null;
            if (fold.Equals("now()")) return old ?? CommonStd.ClrExtensions.DbTime.NorwayNow;
            return old ?? DateTime.Parse(str);
        }

        public static string Limit(this string s, int maxLength)
        {
            // "abcdef".Limit(3) gives "abc", and shorter strings come back whole.
            return s?.Substring(0, Math.Min(s.Length, maxLength));
        }

        /// <summary>
        /// Returns false when either argument is null.
        /// </summary>
        public static bool InvContains(this string a, string b) =>
            (a != null) && (b != null) && (a.Contains(b, StringComparison.InvariantCultureIgnoreCase));
    }
}
