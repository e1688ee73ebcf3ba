/*
 * Extension methods turn strings into typed values (JSON objects, GUIDs, booleans, numbers,
 * dates), compare and slice them ignoring case, split command-like text that has quoted parts, and
 * format primitives through a shared culture. The int, double and decimal parsers share one
 * culture, built once in the static constructor. The long, boolean and date parsers use the
 * current culture instead. Many helpers build on each other: every Ord slicing method goes through
 * OrdIndexOf or OrdLastIndexOf, VersionIsGreaterThan relies on VersionComparer, and Tokenize
 * relies on SplitNoEmpty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Net.Sockets;
using Veltelio.Utils.CommonStd.ClrExtensions;

namespace Veltelio.Utils.CommonStd.Strings
{
	public static class StringExtensions
	{
		/// <summary>
		/// Culture for ToNullInt, ToNullDouble and ToNullDecimal. It is cloned from the invariant
		/// culture because InvariantCulture is read-only and its NumberFormat cannot be changed in
		/// place.
		/// </summary>
		private static readonly System.Globalization.CultureInfo VeltelioCulture;
		/// <summary>
		/// Separators that VersionComparer uses to split the base part of a version into numbers.
		/// </summary>
		private static readonly char[] Splits;
		/// <summary>
		/// Holds only uppercase letters, so IsHexDigit rejects 'a' to 'f'; GetHexDigits uppercases
		/// its input first for this reason.
		/// </summary>
		private static readonly char[] HexDigits;
		/// <summary>
		/// Also holds only uppercase letters, so IsAlNum is false for every lowercase letter.
		/// </summary>
		private static readonly char[] AlNum;
		static StringExtensions()
		{
			VeltelioCulture = (System.Globalization.CultureInfo)System.Globalization.CultureInfo.InvariantCulture.Clone();
			// A single group size of zero means currency digits are not grouped, and the empty
			// separator removes the group mark as well.
			VeltelioCulture.NumberFormat.CurrencyGroupSizes = new int[1];
			VeltelioCulture.NumberFormat.CurrencyGroupSeparator = string.Empty;
			Splits = new[] { '.', '-' };


			HexDigits = new char[16]
			{
				'0',
				'1',
				'2',
				'3',
				'4',
				'5',
				'6',
				'7',
				'8',
				'9',
				'A',
				'B',
				'C',
				'D',
				'E',
				'F'
			};

			AlNum = new char[36]
			{
				'0',
				'1',
				'2',
				'3',
				'4',
				'5',
				'6',
				'7',
				'8',
				'9',
				'A',
				'B',
				'C',
				'D',
				'E',
				'F',
				'G',
				'H',
				'I',
				'J',
				'K',
				'L',
				'M',
				'N',
				'O',
				'P',
				'Q',
				'R',
				'S',
				'T',
				'U',
				'V',
				'W',
				'X',
				'Y',
				'Z'
			};
		}

		public static T FromJson<T>(this string jsonDocument) => Newtonsoft.Json.JsonConvert.DeserializeObject<T>(jsonDocument);

		/// <summary>
		/// Convert Json to Value, handling nulls
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="jsonDocument"></param>
		/// <returns></returns>
		public static T FromJsonOrDefault<T>(this string jsonDocument)
		{
			// Null or empty input yields default(T), for example 0 for int or null for a class,
			// and never reaches the deserializer.
			if (string.IsNullOrEmpty(jsonDocument))
				return default;
			return Newtonsoft.Json.JsonConvert.DeserializeObject<T>(jsonDocument);
		}

		/// <summary>
		/// If there are no json value there, we'll just return us
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="jsonDocument"></param>
		/// <returns></returns>
		public static T FromJsonOrNew<T>(this string jsonDocument) where T : new()
		{
			// Empty input gives a fresh instance, but the JSON text null still goes to the
			// deserializer.
			if (string.IsNullOrEmpty(jsonDocument))
				return new T();
			return Newtonsoft.Json.JsonConvert.DeserializeObject<T>(jsonDocument);
		}

		/// <summary>
		/// Handles nulls by just giving you valid nulls
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="jsonDocument"></param>
		/// <returns></returns>
		public static T FromJsonIfNotNullOrEmpty<T>(this string jsonDocument) where T: class
		{
			if (string.IsNullOrEmpty(jsonDocument))
				return null;
			return Newtonsoft.Json.JsonConvert.DeserializeObject<T>(jsonDocument);
		}
		public static object FromJson(this string jsonDocument, Type type)
		{
			if (string.IsNullOrEmpty(jsonDocument))
				return null;
			return Newtonsoft.Json.JsonConvert.DeserializeObject(jsonDocument, type);
		}

		public static Guid ToGuid(this string str)
		{
			// An unparsable value, null included, throws FormatException here; ToNullGuid returns
			// null for the same input.
			if (!Guid.TryParse(str, out Guid result))
				throw new FormatException("Invalid GUID");
			return result;
		}

		public static bool? ToNullBoolean(this string str)
		{
			if (bool.TryParse(str, out bool a))
				return a;
			return null;
		}

		/// <summary>
		/// Traced results: "5" gives true, "0" gives false, "Yes" gives true, "no" gives false, and
		/// blank gives false.
		/// </summary>
		public static bool ToBoolean(this string str)
		{
			if (string.IsNullOrWhiteSpace(str))
				return false;

			string s = str.ToLowerInvariant();
			//Handle existing numbers first, this will test for non-zero
			if (long.TryParse(str, out long number) && number != 0L)
				return true;

			//if none were found the original text as it is, indicates that it is a boolean
			return s.Equals("true") || s.Equals("yes");
		}

		/// <summary>
		/// Checks, ignoring case, whether haystack starts with needle.
		/// </summary>
		/// <param name="haystack"></param>
		/// <param name="needle"></param>
		/// <returns></returns>
		public static bool OrdStartsWith(this string haystack, string needle)
		{
			return haystack.StartsWith(needle, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// Checks, ignoring case, whether haystack ends with needle.
		/// </summary>
		/// <param name="haystack"></param>
		/// <param name="needle"></param>
		/// <returns></returns>
		public static bool OrdEndsWith(this string haystack, string needle)
		{
			return haystack.EndsWith(needle, StringComparison.OrdinalIgnoreCase);
		}

		public static bool OrdContains(this string haystack, string needle)
		{
			// Uses an ordinal, culture-independent comparison that ignores case.
			return Contains(haystack, needle, StringComparison.OrdinalIgnoreCase);
		}

		public static bool Contains(this string haystack, string needle, StringComparison comparisonType)
		{
			return haystack.IndexOf(needle, comparisonType) >= 0;
		}


		public static Guid? ToNullGuid(this string str)
		{
			if (string.IsNullOrEmpty(str))
				return null;
			if (!Guid.TryParse(str, out Guid result))
				return null;
			return result;
		}

		public static DateTime? ToNullDateTime(this string str)
		{
			if (string.IsNullOrEmpty(str))
				return null;
			if (DateTime.TryParse(str, out DateTime a))
				return a;
			return null;
		}

		/// <summary>
		/// The ellipsis is added past maxLength: "abcdef" with 3 and true gives "abc...", which is
		/// six characters long.
		/// </summary>
		public static string Truncate(this string value, int maxLength, bool ellipses = false)
		{
			if (value == null || value.Length <= maxLength)
				return value;

			return value.Substring(0, maxLength) + (ellipses ? "..." : string.Empty);
		}

		/// <summary>
		/// Uses the current culture and throws on invalid input, unlike the nullable parsers below.
		/// </summary>
		public static int ToInt(this string str) => int.Parse(str);

		public static int? ToNullInt(this string str)
		{
			// NumberStyles.Any accepts whitespace, a sign, parentheses, thousands separators, a
			// decimal point, an exponent and a currency symbol. With invariant separators, "1,234"
			// gives 1234 and "(5)" gives -5.
			if (!int.TryParse(str, System.Globalization.NumberStyles.Any, StringExtensions.VeltelioCulture, out int result))
				return null;
			return result;
		}

		public static double? ToNullDouble(this string str)
		{
			if (!double.TryParse(str, System.Globalization.NumberStyles.Any, StringExtensions.VeltelioCulture, out double result))
				return null;
			return result;
		}

		public static decimal? ToNullDecimal(this string str)
		{
			if (!decimal.TryParse(str, System.Globalization.NumberStyles.Any, StringExtensions.VeltelioCulture, out decimal result))
				return null;
			return result;
		}

		/// <summary>
		/// Falls back whenever ToNullInt gives null: "abc" with 7 gives 7, while "1,234" gives
		/// 1234.
		/// </summary>
		public static int ToInt(this string text, int defaultValue) => null == text.ToNullInt() ? defaultValue : (int)text.ToNullInt();

		public static long? ToLong(this string text)
		{
			// Uses the default integer style in the current culture, so "1,000" gives null here
			// although ToNullInt would accept it.
			if (long.TryParse(text, out long l))
				return l;
			return null;
		}

		public static long ToLong(this string text, long defaultValue) => null == text.ToLong() ? defaultValue : (long)text.ToLong();

		/// <summary>
		/// Puts a space before every uppercase letter, including the first: "HelloWorld" gives "
		/// Hello World".
		/// </summary>
		public static string CamelSpace(this string str) => str.ToCharArray().Aggregate("", (current, c) => current + (!char.IsUpper(c) ? string.Empty + c : " " + c));

		/// <summary>
		/// VersionComparer returns a negative value when x is the newer version. For example, "2.0"
		/// against "1.9" gives -1, so this returns true.
		/// </summary>
		public static bool VersionIsGreaterThan(this string x, string y) => VersionComparer(x, y) < 0;

		/// <summary>
		/// Returns -1 when x is newer, 1 when y is newer and 0 when they are equal, which is the
		/// reverse of the usual comparer sign.
		/// </summary>
		public static int VersionComparer(string x, string y)
		{
			if (!string.IsNullOrEmpty(x))
			{
				// Drops everything from '(' onward, so "1.2.3 (beta)" becomes "1.2.3". A '(' at
				// index 0 leaves the string unchanged.
				int startIx = x.IndexOf('(');
				if (startIx > 0)
				{
					x = x.Substring(0, startIx).Trim();
				}
			}
			if (!string.IsNullOrEmpty(y))
			{
				int startIx = y.IndexOf('(');
				if (startIx > 0)
				{
					y = y.Substring(0, startIx).Trim();
				}
			}
			// Blank input counts as "0". Splitting on '-' separates the base from a build suffix:
			// "1.2.3-45" becomes ["1.2.3", "45"].
			var xParts = (!string.IsNullOrWhiteSpace(x) ? x : "0").Split('-').ToList();
			var yParts = (!string.IsNullOrWhiteSpace(y) ? y : "0").Split('-').ToList();

			List<int> xNumbers, yNumbers;
			// When the bases differ, only their dotted numbers are compared. When the bases match,
			// only the first suffix is compared, and a missing or non-numeric suffix counts as 0.
			// For example, "1.2.3-5" against "1.2.3-4" compares 5 with 4 and returns -1.
			if (xParts[0] != yParts[0])
			{
				// int.Parse throws FormatException on a non-numeric component such as "1.x".
				xNumbers = (from n in xParts[0].Split(StringExtensions.Splits) select int.Parse(n)).ToList();
				yNumbers = (from n in yParts[0].Split(StringExtensions.Splits) select int.Parse(n)).ToList();
			}
			else
			{
				xNumbers = new List<int> { (xParts.ElementAtOrDefault(1)).ToNullInt() ?? 0 };
				yNumbers = new List<int> { (yParts.ElementAtOrDefault(1)).ToNullInt() ?? 0 };
			}

			int i = 0;
			for (; i < xNumbers.Count && i < yNumbers.Count; ++i)
				if (xNumbers[i] != yNumbers[i])
					return xNumbers[i] > yNumbers[i] ? -1 : 1;
			// When one list is a prefix of the other, the shorter one ranks lower. "1.2" against
			// "1.2.0" stops at i=2 and returns 1, so y counts as newer even though the extra part
			// is zero.
			return (i >= xNumbers.Count) ? (i >= yNumbers.Count) ? 0 : 1 : -1;
		}

		/// <summary>
		/// Text between double quotes stays one token and the rest is split on spaces: run "a b" c
		/// gives ["run", "a b", "c"]. After an unmatched quote, the remaining text is treated as
		/// quoted.
		/// </summary>
		public static string[] Tokenize(this string str) =>
				str.Split('\"').SelectMany((element, index) =>
				index % 2 == 0
						? element.SplitNoEmpty(' ')
						: new[] { element }).Select(v => v.Trim()).Where(v => v.Length > 0).ToArray();


		/// <summary>
		/// Returns null if the string is null, empty, or consists of whitespace, not null otherwise
		/// </summary>
		/// <param name="str"></param>
		/// <returns></returns>
		public static string NullIfWhiteSpace(this string str) => String.IsNullOrWhiteSpace(str) ? null : str;


		/// <summary>
		/// Checks if str is null or empty or whitespace
		/// </summary>
		/// <param name="str"></param>
		/// <returns></returns>
		public static bool IsNullOrWhiteSpace(this string str) => string.IsNullOrWhiteSpace(str);


		/// <summary>
		/// Checks if str is NOT null or empty or whitespace
		/// </summary>
		/// <param name="str"></param>
		/// <returns></returns>
		public static bool IsNotNullOrWhiteSpace(this string str) => !string.IsNullOrWhiteSpace(str);

		/// <summary>
		/// Replaces the zero-based word-th space-separated word, where a quoted span counts as part
		/// of one word. Trace for a "b c" d with word 1: 'a' counts down from 1 to 0, the quote at
		/// index 2 becomes the start, the scan skips to the closing quote at 6, and the space at 7
		/// ends the word. A replacement of x y gives a "x y" d.
		/// </summary>
		public static string ReplaceQuotedWord(this string str, int word, string replacement)
		{
			if (word < 0)
				throw new IndexOutOfRangeException();

			int? wordStart = null;
			int? wordEnd = null;

			char[] charArray = str.ToCharArray();

			//Search for the start of the word denoted by the word index
			for (int i = 0; i < charArray.Length; ++i)
			{

				// A word starts at a non-space character at index 0 or after a space. The counter
				// goes down at each start, so the start recorded is the one reached when the
				// counter was already at zero.
				if (!wordStart.HasValue && charArray[i] != ' ')
					if (i == 0 || charArray[i - 1] == ' ')
						if (word-- <= 0)
							wordStart = i;

				// On a quote, the scan jumps to the matching quote, or to the last character if
				// there is none, so spaces inside quotes never end or start a word.
				if (charArray[i] == '"')
					while (i < charArray.Length - 1 && charArray[++i] != '"') ;

				// The first space after the start ends the word. If there is none, wordEnd stays
				// null and the word runs to the end of the string.
				if (wordStart.HasValue && charArray[i] == ' ')
				{
					wordEnd = i;
					break;
				}

			}



			// A word index at or beyond the number of words throws here.
			if (!wordStart.HasValue)
				throw new IndexOutOfRangeException();

			// All quotes are removed from the replacement, and it is rewrapped in quotes only if
			// it contains a space, so it still counts as one word.
			replacement = replacement.Replace("\"", "");
			var wordQuote = replacement.Contains(" ") ? "\"" : "";

			return str.Substring(0, wordStart.Value) + (replacement.Contains(" ") ? wordQuote + replacement + wordQuote : replacement) + str.Substring(wordEnd ?? str.Length);
		}
		/// <summary>
		/// The Ord slicing family takes text from or up to a match, ignoring case. For "key=value"
		/// with "=", OrdFromFirstIndexEndOf gives "value" and OrdToFirstIndexOf gives "key".
		/// </summary>
		public static string OrdFromFirstIndexOf(this string haystack, string needle, int startIndex = 0)
		{
			int ix = OrdIndexOf(haystack, needle, startIndex);
			// When the needle is not found, the result is an empty string, not the haystack.
			if (ix < 0)
				return string.Empty;
			return haystack.Substring(ix);
		}
		public static string OrdFromFirstIndexEndOf(this string haystack, string needle, int startIndex = 0)
		{
			int ix = OrdIndexEndOf(haystack, needle, startIndex);
			if (ix < 0)
				return string.Empty;
			return haystack.Substring(ix);
		}
		public static string OrdFromLastIndexOf(this string haystack, string needle, int startIndex = -1)
		{
			int ix = OrdLastIndexOf(haystack, needle, startIndex);
			if (ix < 0)
				return string.Empty;
			return haystack.Substring(ix);
		}
		public static string OrdFromLastIndexEndOf(this string haystack, string needle, int startIndex = -1)
		{
			int ix = OrdLastIndexEndOf(haystack, needle, startIndex);
			if (ix < 0)
				return string.Empty;
			return haystack.Substring(ix);
		}
		public static string OrdToFirstIndexOf(this string haystack, string needle, int startIndex = 0)
		{
			int ix = OrdIndexOf(haystack, needle, startIndex);
			if (ix < 0)
				return string.Empty;
			return haystack.Substring(0, ix);
		}
		public static string OrdToFirstIndexEndOf(this string haystack, string needle, int startIndex = 0)
		{
			int ix = OrdIndexEndOf(haystack, needle, startIndex);
			if (ix < 0)
				return string.Empty;
			return haystack.Substring(0, ix);
		}
		public static string OrdToLastIndexOf(this string haystack, string needle, int startIndex = -1)
		{
			int ix = OrdLastIndexOf(haystack, needle, startIndex);
			if (ix < 0)
				return string.Empty;
			return haystack.Substring(0, ix);
		}
		public static string OrdToLastIndexEndOf(this string haystack, string needle, int startIndex = -1)
		{
			int ix = OrdLastIndexEndOf(haystack, needle, startIndex);
			if (ix < 0)
				return string.Empty;
			return haystack.Substring(0, ix);
		}
		public static int OrdIndexOf(this string haystack, string needle, int startIndex = 0) => haystack.IndexOf(needle, startIndex, StringComparison.OrdinalIgnoreCase);
		/// <summary>
		/// Returns the position just after the match, for example 4 for "=" in "key=value", and
		/// passes -1 through unchanged.
		/// </summary>
		public static int OrdIndexEndOf(this string haystack, string needle, int startIndex = 0)
		{
			int ix = OrdIndexOf(haystack, needle, startIndex);
			if (ix < 0)
				return ix;
			return ix + needle.Length;
		}
		/// <summary>
		/// A negative startIndex passes haystack.Length instead, so the search starts from the end
		/// of the whole string.
		/// </summary>
		public static int OrdLastIndexOf(this string haystack, string needle, int startIndex = -1) => haystack.LastIndexOf(needle, ((startIndex >= 0) ? startIndex : haystack.Length), StringComparison.OrdinalIgnoreCase);
		public static int OrdLastIndexEndOf(this string haystack, string needle, int startIndex = -1)
		{
			int ix = OrdLastIndexOf(haystack, needle, startIndex);
			if (ix < 0)
				return ix;
			return ix + needle.Length;
		}

		/// <summary>
		/// Each piece is trimmed and whitespace-only pieces are dropped: "a, ,b" split on ',' gives
		/// ["a", "b"].
		/// </summary>
		public static string[] SplitNoEmpty(this string s, params char[] separator) => s.Split(separator, StringSplitOptions.RemoveEmptyEntries).Select(v => v.Trim()).Where(v => !String.IsNullOrWhiteSpace(v)).ToArray();

		public static string[] SplitNoEmpty(this string s, params string[] separator) => s.Split(separator, StringSplitOptions.RemoveEmptyEntries).Select(v => v.Trim()).Where(v => !String.IsNullOrWhiteSpace(v)).ToArray();

		/// <summary>
		/// Ignores case; two nulls compare as equal.
		/// </summary>
		public static bool OrdCompare(this string x, string y) => StringComparer.OrdinalIgnoreCase.Compare(x, y) == 0;

		public static string Append(this string str, string appendage) => str + appendage;

		//Reduce All White Space to Singles
		public static string Bashify(this string str) => Regex.Replace(Regex.Replace(str, @"[\n\r]{1,}", " "), @"[ \t]{1,}", " ");

		public static bool IsHexDigit(this char c) => StringExtensions.HexDigits.Contains(c);


		public static bool IsAlNum(this char c) => StringExtensions.AlNum.Contains(c);

		public static string NumberToHex(this string str)
		{
			try
			{
				var number = ulong.Parse(str);
				// "X16" pads to sixteen uppercase digits: "255" gives "00000000000000FF", while
				// NumberToHexNoPadding gives "FF".
				return number.ToString("X16");
			}
			catch (Exception er)
			{
				// Non-numeric, negative or out-of-range input gives null instead of an exception.
				return null;
			}

		}

		public static string NumberToHexNoPadding(this string str)
		{
			try
			{
				var number = ulong.Parse(str);
				return number.ToString("X");
			}
			catch (Exception er)
			{
				return null;
			}

		}

		public static string EscapeForCsv(this string str, char separator)
		{
			// Embedded quotes are escaped with a backslash, and the value is wrapped in quotes
			// only when it contains the separator or a line break.
			var escaped = str.Replace("\"", "\\\"");
			return escaped.IndexOfAny(new[] { separator, '\r', '\n' }) >= 0 ? "\"" + escaped + "\"" : escaped;
		}

		/// <summary>
		/// The lazy pattern removes each tag separately: "&lt;b&gt;x&lt;/b&gt;" gives "x". Because
		/// '.' does not match a line break, a tag split across lines is left in place.
		/// </summary>
		public static string StripHtml(this string str) => Regex.Replace(str, @"<.*?>", String.Empty, RegexOptions.Compiled, TimeSpan.FromHours(1d));

		public static bool IsValidGuid(this string str, bool allowEmpty)
		{
			var valid = Guid.TryParse(str, out Guid guid);
			// When allowEmpty is false, Guid.Empty also counts as invalid.
			if (allowEmpty)
				return valid;
			return valid && !guid.Equals(Guid.Empty);
		}

		public static bool IsValidGuid(this string str) => IsValidGuid(str, false);

		/// <summary>
		/// Behaves the same as ToNullDateTime: it parses in the current culture and returns null on
		/// empty or unparsable input.
		/// </summary>
		public static DateTime? ToDateTime(this string str)
		{
			if (string.IsNullOrEmpty(str))
				return null;

			if (DateTime.TryParse(str, out DateTime a))
				return a;

			return null;
		}

		public static bool HasDigits(this string str) => str.ToCharArray().Any(char.IsDigit);

		public static ulong? GetDigits(this string str)
		{
			// Joins every digit found anywhere in the string: "a0b12" gives 12. More than twenty
			// digits can make ulong.Parse throw OverflowException.
			var chars = str.ToCharArray().Where(char.IsDigit).ToList();
			return chars.Any() ? (ulong?)ulong.Parse(chars.Aggregate("", (current, d) => current + d.ToString())) : null;

		}

		public static string GetHexDigits(this string str)
		{
			// Input is uppercased before filtering because IsHexDigit accepts only uppercase
			// letters: "0x1f" gives "01F". With no hex digits, the result is null.
			var chars = str.ToUpperInvariant().ToCharArray().Where(v => v.IsHexDigit()).ToArray();
			return chars.Any() ? chars.Aggregate("", (current, d) => current + d.ToString()) : null;
		}

		public static string Replace(this string str, string oldValue, string newValue, StringComparison comparison)
		{
			var sb = new StringBuilder();

			int previousIndex = 0;
			int index = str.IndexOf(oldValue, comparison);
			while (index != -1)
			{
				sb.Append(str.Substring(previousIndex, index - previousIndex));
				sb.Append(newValue);
				// Scanning resumes after the replaced text, so the replacement itself is never
				// searched again. For example, "aa" with "a" replaced by "aa" gives "aaaa" and
				// then stops.
				index += oldValue.Length;

				previousIndex = index;
				index = str.IndexOf(oldValue, index, comparison);
			}
			sb.Append(str.Substring(previousIndex));

			return sb.ToString();
		}

		/// <summary>
		/// These overloads format through Localization.Translation.VeltelioCulture, not the private
		/// culture of this class.
		/// </summary>
		public static string InvToString(this bool value) => value.ToString(Localization.Translation.VeltelioCulture);
		public static string InvToString(this double value) => value.ToString(Localization.Translation.VeltelioCulture);
		public static string InvToString(this long value) => value.ToString(Localization.Translation.VeltelioCulture);
		public static string InvToString(this char value) => value.ToString(Localization.Translation.VeltelioCulture);
		public static string InvToString(this int value) => value.ToString(Localization.Translation.VeltelioCulture);
		/// <summary>
		/// A null value gives an empty string.
		/// </summary>
		public static string InvToString(this int? value) => value?.ToString(Localization.Translation.VeltelioCulture) ?? "";
		public static string InvToString(this float value) => value.ToString(Localization.Translation.VeltelioCulture);
		public static string InvToString(this decimal value) => value.ToString(Localization.Translation.VeltelioCulture);
		public static string InvToString(this short value) => value.ToString(Localization.Translation.VeltelioCulture);
		public static string InvToString(this ulong value) => value.ToString(Localization.Translation.VeltelioCulture);

		/// <summary>
		/// Reads either a count of seconds after origin or a fixed date layout. A leading "u" or
		/// "U" marks UTC unless ignoreUtc is set. With ignoreUtc set, the prefix stays in the
		/// string and parsing returns null.
		/// </summary>
		public static DateTime? ToDateTime(this string str, DateTime? origin, bool ignoreUtc = false)
		{
			if (string.IsNullOrWhiteSpace(str))
				return null;
			//offsethack
			double hackOffsetSeconds = 0;
			bool isUtc = str.OrdStartsWith("u");
			if (isUtc && !ignoreUtc)
			{
				// The offset computed next is applied only on the seconds path below; a parsed
				// date layout gets only the prefix removed.
				str = str.Substring(1);
				var now = System.DateTime.UtcNow;
				hackOffsetSeconds = (now.ToNorwayLocalTime() - now).TotalSeconds; // this is the Norway local time offset from UTC
			}
			// When origin is given, any string of digits counts as seconds: "86400" gives origin
			// plus one day. Negative numbers go to the layout parse instead.
			if (origin != null && long.TryParse(str, out long seconds) && seconds >= 0L)
			{
				// This limit stops AddSeconds from going past DateTime.MaxValue; larger counts
				// fall through to the layout parse.
				var maxValue = DateTime.MaxValue - origin.Value;
				if (seconds < (long)maxValue.TotalSeconds)
					return origin.Value.AddSeconds(hackOffsetSeconds).AddSeconds(seconds);
			}

			try



			{
				// The null provider means the current culture. Only these exact layouts are
				// accepted, and "yyyy-MM-dd" alone gives midnight.
				return DateTime.ParseExact(str, new[] { "yyyy-MM-dd HH:mm:ss", "yyyy-MM-dd HH:mm", "yyyyMMdd HHmmss", "yyyyMMdd HHmm", "yyyyMMddTHHmmss", "yyyyMMddTHHmm", "yyyy-MM-dd" }, null, System.Globalization.DateTimeStyles.None);
			}
			catch (FormatException)
			{
				return null;
			}
		}
		public static string JoinIfNotNull(this IEnumerable<string> values, string separator)
		{
			// A null sequence gives null, not an empty string.
			if (values == null)
				return null;

			// Null and empty entries are skipped, so ["a", null, "", "b"] joined with "," gives
			// "a,b".
			return String.Join(separator, values.Where(x => !String.IsNullOrEmpty(x)));
		}

		/// <summary>
		/// Null items are dropped, and so are items whose ToString gives null or empty; the rest
		/// are joined by the string overload.
		/// </summary>
		public static string JoinIfNotNull<T>(this IEnumerable<T> values, string separator) => values?.Where(x => x != null)
				.Select(x => x.ToString())
				.Where(x => !string.IsNullOrEmpty(x)).JoinIfNotNull(separator);
	}
}
