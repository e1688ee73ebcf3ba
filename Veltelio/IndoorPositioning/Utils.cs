using System;
using System.Linq;
using Veltelio.UnityWebService.Client;

namespace Veltelio.IndoorPositioning
{
	public static class Utils
	{
		public static double GetMaxNonZeroRadius(double r)
		{
			// Scales r by the ratio of the last non-zero distribution index plus one to the
			// distance index plus one; with indexes 9 and 4, r = 2 gives 2 * 10 / 5 = 4.
			return r * (Program.Configuration.Settings.ProbabilityDistributionLastNonZeroIndex() + 1) / (Program.Configuration.Settings.ProbabilityDistributionDistanceIndex + 1);
		}
		public static string ToStringPretty(this string mac)
		{
			// Inserts a colon before the characters at index 10, 8, 6, 4 and 2, working right to
			// left so earlier inserts don't shift later indexes; expects exactly 12 hex digits,
			// e.g. "001122334455" becomes "00:11:22:33:44:55".
			return new[] { 10, 8, 6, 4, 2 }.Aggregate(mac, (current, i) => current.Insert(i, ":"));
		}

		/// <summary>
		/// Used to convert a mac to it's ulong representation with bytes in reverse order as required by unity. Any ":" in the mac is ignored.
		/// </summary>
		/// <param name="mac"></param>
		/// <returns></returns>
		public static ulong MacToUlong(string mac) => Convert.ToUInt64(mac.Replace(":", ""), 16);
		/// <summary>
		/// Takes the bytes most significant first and drops the top two, leaving 12 hex digits; on
		/// a little-endian machine 0x001122334455 gives "001122334455".
		/// </summary>
		public static string UlongToMac(ulong l) => string.Join("", BitConverter.GetBytes(l).Reverse().Skip(2).Select(b => b.ToString("X2")));
	}
}
