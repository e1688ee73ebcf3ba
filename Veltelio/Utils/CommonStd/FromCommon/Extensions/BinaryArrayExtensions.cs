/*
 * Searches byte arrays for a sequence given as chars. Each char is compared by its numeric value
 * against one byte, so only chars up to 255 can match. BinaryContains and BinaryFirstIndexOf both
 * rely on BinaryFirstIndexEndOf, which returns the position just past the first match.
 */
namespace Veltelio.Utils.CommonStd.FromCommon.Extensions
{
    public static class BinaryArrayExtensions
    {
        public static bool BinaryMatch(this byte[] array, int index, params char[] bytes)
        {
            // Returns false when the pattern would run past the end, e.g. index 4 with 3 chars on
            // a 6-byte array.
            if (index + bytes.Length > array.Length)
            {
                return false;
            }

            for (var i = 0; i < bytes.Length; i++)
            {
                if (array[index + i] != bytes[i])
                {
                    return false;
                }
            }

            return true;
        }

        public static bool BinaryContains(this byte[] array, params char[] bytes)
        {
            return BinaryFirstIndexEndOf(array, 0, bytes) >= 0;
        }

        public static int BinaryFirstIndexOf(this byte[] array, int index, params char[] bytes)
        {
            // When nothing is found this gives -1 minus the pattern length, which is still
            // negative.
            return BinaryFirstIndexEndOf(array, index, bytes) - bytes.Length;
        }

        public static int BinaryFirstIndexEndOf(this byte[] array, int index, params char[] bytes)
        {
            int matched = 0;
            for (; index < array.Length; index++)
            {
                if (array[index] == bytes[matched])
                {
                    matched++;
                    if (matched == bytes.Length)
                    {
                        return index + 1;
                    }
                }
                else
                {
                    // Moving back by the matched count and letting the loop increment restarts the
                    // search one past where the partial match began, e.g. searching "abcabd" for
                    // "abd" eventually returns 6.
                    index -= matched;
                    matched = 0;
                }
            }

            return -1;
        }
    }
}
