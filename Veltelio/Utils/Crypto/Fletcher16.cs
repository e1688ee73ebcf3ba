// ReSharper disable InconsistentNaming

namespace Veltelio.Utils.Crypto
{
	/// <summary>
	/// Invented by John G. Fletcher (1934–2012) at Lawrence Livermore Labs in the late 1970s
	/// http://en.wikipedia.org/wiki/Fletcher%27s_checksum
	/// </summary>
	public sealed class Fletcher16
	{
		/// <summary>
		/// Each UTF-16 char is added and then reduced mod 255, and the result is sum2&lt;&lt;8 |
		/// sum1. So "A" (65) gives 65*256+65 = 16705, and "" gives 0.
		/// </summary>
		public static uint Hash(string text)
		{
			const uint MODULUS = 255;
			uint sum1 = 0;
			uint sum2 = 0;
			uint count = (uint) text.Length;
			var position = 0;


			while (count > 0)
			{
				var blockLength = count > 256 ? 256 : count;
				count -= blockLength;
				do
				{
					sum1 += text[position++];
					sum1 %= MODULUS;
					sum2 += sum1;
					sum2 %= MODULUS;
				} while (--blockLength > 0);
			}

			return sum2 << 8 | sum1;
		}
	}
}
