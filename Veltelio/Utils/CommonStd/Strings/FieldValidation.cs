/*
 * Static string extensions that either normalize input (email, name, phone) or check it (phone,
 * password, personal identity number), returning null or false for input they reject. Phone and
 * identity rules pick behaviour by a two-letter region code, taken from the current thread's
 * culture when none is passed. Only NO, SE and DK get special handling. Identity numbers are
 * checked for length and digits first, then handed to a private per-country checksum routine.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;

namespace Veltelio.Utils.CommonStd.Strings
{
	/// <summary>
	/// Common helper functions for validating various fields like email, phone number, names, password, SSNs, etc.
	/// </summary>
	public static class FieldValidation
	{
		/// <summary>
		/// Returns the input unchanged when it passes IsValidEmailAddress, otherwise null; nothing
		/// is trimmed or lowercased.
		/// </summary>
		public static string FilterEmailAddress(this string str)
		{
			if (IsValidEmailAddress(str) == false)
				return null;

			return str;
		}

		public static bool IsValidEmailAddress(this string str)
		{
			return str != null && Regex.IsMatch(str, @".*?@.*?\..*?");
		}



		public static string FilterName(this string str)
		{
			// Drops every character that is neither a word character nor a plain space, then
			// trims, so "O'Neil, Jr." becomes "ONeil Jr"; null input makes Regex.Replace throw.
			return Regex.Replace(str, @"[^\w ]", "").Trim();
		}

		public static string FilterPhoneNumber(this string str, string countryCode = null)
		{
			if (string.IsNullOrWhiteSpace(str))
				return null;

			// Get country code from culture if not specified
			if (countryCode == null)
				countryCode = Thread.CurrentThread.CurrentCulture.GetRegionInfo().TwoLetterISORegionName;

			// Always change + into 00
			str = str.Replace("+", "00");

			// Strip anything that's not a number
			str = Regex.Replace(str, @"[^0-9]", "");

			// For NO, 8 digits get 0047, 10 digits get 00 and 12 digits not starting with 00 get
			// 0047; "12345678" and "4712345678" both become "004712345678", while "+47 123 45 678"
			// arrives as that same 12 digits and passes through the fallback.
			if (countryCode == "NO")
			{
				if (str.Length == 12 && str.StartsWith("00") == false)
					return "0047" + str;

				if (str.Length == 10)
					return "00" + str;

				if (str.Length == 8)
					return "0047" + str;
			}

			// Fallback to regular number, but minimum 2 characters (for debugging)
			if (str.Length > 2)
				return str;

			// Reached when two or fewer digits remain after stripping.
			return null;
		}

		public static string FilterOutPhoneNumber(this string str, string countryCode = null)
		{
			if (string.IsNullOrWhiteSpace(str))
				return null;

			// Get country code from culture if not specified
			if (countryCode == null)
				countryCode = Thread.CurrentThread.CurrentCulture.GetRegionInfo().TwoLetterISORegionName;

			if (countryCode == "NO")
			{
				// Strips only when the number starts with 0047, but Replace then removes every
				// 0047 in it; "004712345678" becomes "12345678".
				if (str.StartsWith("0047") == false)
					return str;

				return str.Replace("0047", "");
			}

			// Fallback to regular number
			return str;
		}

		/// <summary>
		/// Every NO rewrite also has more than two digits, so this holds exactly when the input has
		/// at least three digits, counting each + as two; "+1" passes.
		/// </summary>
		public static bool IsValidPhoneNumber(this string str)
		{
			return FilterPhoneNumber(str) != null;
		}



		public static bool IsValidPassword(this string str)
		{
			// Leading or trailing whitespace rejects the password rather than being trimmed; inner
			// spaces are allowed.
			if (string.IsNullOrWhiteSpace(str) || str != str.Trim())
				return false;

			return str.Length >= 4;
		}

		public static bool IsValidStrongPassword(this string str)
		{
			if (string.IsNullOrWhiteSpace(str) || str != str.Trim())
				return false;

			if (str.Length < 8)
				return false;

			// Only length and one digit are required; letters, case and symbols are not checked.
			if (str.Count(char.IsDigit) < 1)
				return false;

			return true;
		}



		/// <summary>
		/// Valid for Norwegian "Personnummer", Swedish "Personnummer", or Danish "CPR-Nummer".
		/// </summary>
		public static bool IsValidPersonalIdentityNumber(this string pid, string countryCode = null)
		{
			if (pid.IsNullOrWhiteSpace())
				return false;

			// Get country code from culture if not specified
			if (countryCode == null)
				countryCode = Thread.CurrentThread.CurrentCulture.GetRegionInfo().TwoLetterISORegionName;



			if (countryCode == "NO")
			{
				if (pid.Length != 11 || pid.All(char.IsDigit) == false || !IsValidNorwegianNationalIdentityNumber(pid))
					return false;
			}
			else if (countryCode == "SE")
			{
				if (pid.Length != 12 || pid.All(char.IsDigit) == false || !IsValidSwedishNationalIdentityNumber(pid))
					return false;
			}
			else if (countryCode == "DK")
			{
				if (pid.Length != 10 || pid.All(char.IsDigit) == false || !IsValidDanishNationalIdentityNumber(pid))
					return false;
			}

			// Region codes other than NO, SE and DK pass any non-blank input.
			return true;
		}

		private static bool IsValidNorwegianNationalIdentityNumber(string ssn)
		{
			try
			{
				// Slightly modified from http://www.brreg.no/index.cgi/enhet/kontrollsifre.html

				_ = int.TryParse(ssn.AsSpan(0, 1).ToString(), out var a1);
				_ = int.TryParse(ssn.AsSpan(1, 1).ToString(), out var a2);
				_ = int.TryParse(ssn.AsSpan(2, 1).ToString(), out var a3);
				_ = int.TryParse(ssn.AsSpan(3, 1).ToString(), out var a4);
				_ = int.TryParse(ssn.AsSpan(4, 1).ToString(), out var a5);
				_ = int.TryParse(ssn.AsSpan(5, 1).ToString(), out var a6);
				_ = int.TryParse(ssn.AsSpan(6, 1).ToString(), out var a7);
				_ = int.TryParse(ssn.AsSpan(7, 1).ToString(), out var a8);
				_ = int.TryParse(ssn.AsSpan(8, 1).ToString(), out var a9);
				_ = int.TryParse(ssn.AsSpan(9, 1).ToString(), out var k1);
				_ = int.TryParse(ssn.AsSpan(10, 1).ToString(), out var k2);

				// Weights 3 7 6 1 8 9 4 5 2 over the first nine digits; for 010100501 the sum is
				// 30, 30 % 11 = 8, so v = 3.
				var v = 11 - ((3*a1 + 7*a2 + 6*a3 + a4 + 8*a5 + 9*a6 + 4*a7 + 5*a8 + 2*a9)%11);

				if (v == 11)
					v = 0;

				// A remainder of 1 gives 10, which no digit matches, so the number is rejected; a
				// remainder of 0 gave 11 and became 0 above.
				if (v == 10 || v != k1)
					return false;

				// Weights 5 4 3 2 7 6 5 4 3 2 over the nine digits plus v; the example sums to 40,
				// 40 % 11 = 7, so w = 4 and 01010050134 passes.
				var w = 11 - ((5*a1 + 4*a2 + 3*a3 + 2*a4 + 7*a5 + 6*a6 + 5*a7 + 4*a8 + 3*a9 + 2*v)%11);

				if (w == 11)
					w = 0;

				if (w == 10 || w != k2)
					return false;
			}
			catch
			{
				return false;
			}

			return true;
		}

		private static bool IsValidSwedishNationalIdentityNumber(string ssn)
		{
			try
			{
				// http://www.codeproject.com/Articles/26553/Swedish-personal-id-number-parser-in-C-NET , http://sv.wikipedia.org/wiki/Luhn-algoritmen , http://www.skatteverket.se/skatt/beslutochdomar/omtser/45/2009/26.5.f330a70123776ac72f78000192910.html
				var withCentury = ssn.Length == 12;

				// With 12 digits the first two are skipped, so the checksum covers the last ten.
				_ = int.TryParse(ssn.AsSpan(withCentury ? 2 : 0, 1).ToString(), out var a1);
				_ = int.TryParse(ssn.AsSpan(withCentury ? 3 : 1, 1).ToString(), out var a2);
				_ = int.TryParse(ssn.AsSpan(withCentury ? 4 : 2, 1).ToString(), out var a3);
				_ = int.TryParse(ssn.AsSpan(withCentury ? 5 : 3, 1).ToString(), out var a4);
				_ = int.TryParse(ssn.AsSpan(withCentury ? 6 : 4, 1).ToString(), out var a5);
				_ = int.TryParse(ssn.AsSpan(withCentury ? 7 : 5, 1).ToString(), out var a6);
				_ = int.TryParse(ssn.AsSpan(withCentury ? 8 : 6, 1).ToString(), out var a7);
				_ = int.TryParse(ssn.AsSpan(withCentury ? 9 : 7, 1).ToString(), out var a8);
				_ = int.TryParse(ssn.AsSpan(withCentury ? 10 : 8, 1).ToString(), out var a9);
				_ = int.TryParse(ssn.AsSpan(withCentury ? 11 : 9, 1).ToString(), out var k1);


				var luhnBase = 10;
				// Luhn: a1, a3, a5, a7 and a9 are doubled and their decimal digits summed (c - 48
				// maps '0'..'9' to 0..9), so a doubled 7 adds 1 + 4 = 5. A total already divisible
				// by 10 gives 10, which is read as 0.
				var controlValue = luhnBase - ((((2*a1).ToString().Sum(c => c - 48) + a2 + (2*a3).ToString().Sum(c => c - 48) + a4 + (2*a5).ToString().Sum(c => c - 48) + a6 + (2*a7).ToString().Sum(c => c - 48) + a8 + (2*a9).ToString().Sum(c => c - 48))) % luhnBase);

				if(controlValue == 10)
					controlValue = 0;

				if (controlValue != k1)
					return false;
			}
			catch
			{
				return false;
			}

			return true;
		}

		private static bool IsValidDanishNationalIdentityNumber(string ssn)
		{
			try
			{
				// http://forum.arduino.cc/index.php?topic=143269.5   ... "firstly, this function is specifically for Denmark, and secondly it can not guarantee a passport number is legal or real. It only guarantees that that a code is generated according to the CPR number rules which are always available."
				_ = int.TryParse(ssn.AsSpan(0, 1).ToString(), out var a1);
				_ = int.TryParse(ssn.AsSpan(1, 1).ToString(), out var a2);
				_ = int.TryParse(ssn.AsSpan(2, 1).ToString(), out var a3);
				_ = int.TryParse(ssn.AsSpan(3, 1).ToString(), out var a4);
				_ = int.TryParse(ssn.AsSpan(4, 1).ToString(), out var a5);
				_ = int.TryParse(ssn.AsSpan(5, 1).ToString(), out var a6);
				_ = int.TryParse(ssn.AsSpan(6, 1).ToString(), out var a7);
				_ = int.TryParse(ssn.AsSpan(7, 1).ToString(), out var a8);
				_ = int.TryParse(ssn.AsSpan(8, 1).ToString(), out var a9);
				_ = int.TryParse(ssn.AsSpan(9, 1).ToString(), out var k1);
				_ = int.TryParse(ssn.AsSpan(4, 2).ToString(), out var a2a3);

				// Weights 4 3 2 7 6 5 4 3 2 1 over all ten digits; a valid number sums to a multiple
				// of 11, which makes kn 11.
				var kn = 11 - ((4*a1 + 3*a2 + 2*a3 + 7*a4 + 6*a5 + 5*a6 + 4*a7 + 3*a8 + 2*a9 + k1) % 11);

				if (kn == 11)
					return true;

				// After a failed checksum the number still passes when digits five and six, read
				// as one number, lie from 8 to 34.
				if (a2a3 > 7 && a2a3 < 35)
					return true;
			}
			catch
			{
				return false;
			}

			return false;
		}
	}
}
