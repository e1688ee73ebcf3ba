using System;

namespace Veltelio.Utils.CommonStd {
    public static class RandomExtensions {
        /// <summary>
        ///     Calculate a random value based on percentVariance
        ///     eg: baseValue 60 percentVariance 25% will give you a random value between 45 and 74
        /// </summary>
        public static int NextPercent(this Random random, int baseValue, uint percentVariance) {
            if (percentVariance > 100)
                throw new ArgumentException($"Variance must be 0<=percentVariance<=100 ({percentVariance})");
            
            if (percentVariance == 0)
                return baseValue;

            // For baseValue 60 and 25%: half is 15, minimum 45, Next(30) gives 0 to 29, so the
            // result is 45 to 74.
            var halfPossibleVariance = baseValue * percentVariance / 100;
            var minimum = baseValue - halfPossibleVariance;

            // Next excludes its upper bound, so baseValue + half itself is never produced.
            var randomVariance = random.Next((int)halfPossibleVariance * 2);

            return (int)(minimum + randomVariance);
        }
    }
}
