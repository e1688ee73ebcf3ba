namespace Belretor.RENTEVAN.Common.Utils
{
    public static class Numerical
    {
        /// <summary>
        /// Smallest power of two that is at least value (1 for values below 1).
        /// </summary>
        public static int NextPowerOfTwo(int value)
        {
            var result = 1;
            while (result < value)
                result <<= 1;
            return result;
        }
    }
}
