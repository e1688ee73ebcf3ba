/*
 * Formats bytes as a hex dump for logs.
 */
using System.Text;

namespace Belretor.RENTEVAN.Common.Utils
{
    public static class Binary
    {
        /// <summary>
        /// Hex dump, 16 bytes a line with the offset in front.
        /// </summary>
        public static string DumpToString(byte[] data)
        {
            if (data == null)
                return "<null>";

            var sb = new StringBuilder();
            // Each line starts with a 4-digit hex offset. A 20-byte array gives "0000: " with 16
            // bytes, then "0010: " with 4 bytes. Empty input gives an empty string.
            for (var offset = 0; offset < data.Length; offset += 16)
            {
                sb.Append(offset.ToString("X4")).Append(": ");
                for (var i = offset; i < offset + 16 && i < data.Length; i++)
                    sb.Append(data[i].ToString("X2")).Append(' ');
                sb.AppendLine();
            }

            return sb.ToString();
        }
    }
}
