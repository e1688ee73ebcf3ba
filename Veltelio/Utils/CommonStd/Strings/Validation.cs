/*
 * Checks over params arrays that tell whether any or all values are null, blank, or parseable as
 * long or int, plus a null-aware case-insensitive string equality.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Veltelio.Utils.CommonStd.Strings
{
	public static class Validation
	{
		public static bool NotNull(params object[] objects) => !Validation.AnyNull(objects);

		public static bool AnyNull(params object[] objects) => objects.Any(v => v == null);

		public static bool NotNullOrWhitespace(params string[] strings) => !Validation.AnyNullOrWhitespace(strings);

		public static bool AnyNullOrWhitespace(params string[] strings) => strings.Any(string.IsNullOrWhiteSpace);

		public static bool AllLong(params string[] strings) => strings.All(v => long.TryParse(v, out _));

		public static bool AllInt(params string[] strings) => strings.All(v => int.TryParse(v, out _));

		/// <summary>
		/// Two nulls are equal, one null against a value is unequal, and otherwise the invariant
		/// culture comparison ignores case.
		/// </summary>
		public static bool InvEquals(this string a, string b) => a?.Equals(b, StringComparison.InvariantCultureIgnoreCase) ?? (b == null);
	}
}
