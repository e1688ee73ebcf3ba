using System;
using System.Diagnostics;

namespace Belretor.RENTEVAN.API.Core.Connection.Time
{
    /// <summary>
    /// Monotonic clock (time since the system started), unaffected by wall-clock changes.
    /// </summary>
    internal class MonotonicTimeProvider : ITimeProvider
    {
        public TimeSpan Get()
        {
            return Stopwatch.GetElapsedTime(0);
        }
    }
}
