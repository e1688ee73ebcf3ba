/*
 * Clamps a nullable TimeSpan: null and positive values pass through, zero or negative become zero.
 */
using System;

namespace Veltelio.Utils.CommonStd.ClrExtensions
{
    public static class TimeSpanExtensions
    {
        public static TimeSpan? GetIfGreaterThanZero(this TimeSpan? timeSpan)
        {
            return timeSpan == null || timeSpan > TimeSpan.Zero ? timeSpan : TimeSpan.Zero;
        }
    }
}
