/*
 * Static helpers format text with a fallback message instead of an exception, reduce text to word
 * characters, pull a version with a build number out of free text, and convert between byte arrays
 * and hex. ByteArrayToHex writes lowercase pairs, and HexToByteArray reads pairs in either case.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;

namespace Veltelio.Utils.CommonStd.Strings
{
	public static class StringUtils
	{
		public static string SafeFormat(string format, params object[] args)
		{
			try
            {
				// With no arguments, format is returned untouched, so an escaped "{{" stays
				// doubled.
				if (args.Length == 0)
					return format;
				return string.Format(format, args);
			}
			catch
			{
				// A bad placeholder, such as "{1}" with one argument, yields this message instead.
				return string.Format("<FORMAT ERROR, with {0} arguments: {1}>", args.Length, format);
			}
		}

		public static string AlphaNumericString(string strIn)
		{
			try { return Regex.Replace(@strIn, @"[^\w]", "", RegexOptions.None, TimeSpan.FromSeconds(1)); }
			catch (RegexMatchTimeoutException _) { return string.Empty; }

		}
		public static string ExtractVersionNumber(string version)
		{
			if (version == null) return null;
			// The build suffix is required: "v1.2.3-45" gives "1.2.3-45", but "1.2.3" gives null.
			var matched = Regex.Match(version, @"[0-9]+\.[0-9]+\.[0-9]+(?:-[0-9]+)", RegexOptions.Compiled | RegexOptions.CultureInvariant,Regex.InfiniteMatchTimeout);
			return matched.Success ? matched.Groups[0].ToString() : null;
		} 


		public static string ByteArrayToHex(byte[] data, int index, int count)
		{
			var builder = new StringBuilder(count * 2);

			for (int end = index + count; index < end; index++)
				builder.AppendFormat("{0:x2}", data[index]);

			return builder.ToString();
		}

		public static byte[] HexToByteArray(string hexString)
		{
			if ((hexString.Length & 1) != 0)
				throw new ArgumentException("Input must have even number of characters");

			var retVal = new byte[hexString.Length / 2];

			int i = 0;
			int j = 0;
			for (; i < retVal.Length; i++)
			{
				int high = hexString[j++];
				int low = hexString[j++];


				// The low four bits give the digit, and bit 0x40 adds 9 for letters: '7' (0x37)
				// gives 7, while 'b' (0x62) and 'B' (0x42) both give 2 + 9 = 11.
				high = (high & 0xf) + ((high & 0x40) >> 6) * 9;
				low = (low & 0xf) + ((low & 0x40) >> 6) * 9;

				retVal[i] = (byte)((high << 4) | low);
			}

			return retVal;
		}
	}
}
