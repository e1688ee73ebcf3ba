/*
 * Returns a random int within percentVariance percent below or above baseValue.
 */
using System;

namespace Veltelio.Utils.CommonStd.ClrExtensions
{
    public static class RandomExtensions
    {
        public static int NextPercent(this Random random, int baseValue, uint percentVariance)
        {
            if (percentVariance > 100)
                throw new ArgumentException("Variance must be 0<=percentVariance<=100 (" + percentVariance + ")");
            if (percentVariance == 0)
                return baseValue;
            // Example: base 200 at 10 percent gives maxVariance 20 and minValue 180; Next(40)
            // yields 0 to 39, so the result is 180 to 219.
            long maxVariance = ((long)baseValue) * percentVariance / 100;
            long minValue = baseValue - maxVariance;
            int randomizedValue = random.Next((int)maxVariance * 2);
            return (int)(minValue + randomizedValue);
        }
    }
}
