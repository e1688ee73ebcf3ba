/*
 * Expands an address into one bool per bit, most significant bit of each byte first. IPv4 gives 32
 * entries and IPv6 gives 128, and byte 192 (11000000) becomes two trues followed by six falses.
 */
using System.Net;

namespace Veltelio.Utils.CommonStd.FromCommon.Tools
{
    public static class IPAddressExtensions
    {
        public static bool[] ToBitArray(this IPAddress ipAddress)
        {
            var addressBytes = ipAddress.GetAddressBytes();
            var bits = new bool[addressBytes.Length * 8];
            var pos = 0;
            foreach (var b in addressBytes)
            {
                for (var i = 7; i >= 0; i--)
                {
                    bits[pos++] = ((b >> i) & 1) != 0;
                }
            }
            return bits;
        }
    }
}
