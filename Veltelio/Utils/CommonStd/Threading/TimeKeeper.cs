/*
 * Tracks an expiry moment as UTC ticks in one long updated through Interlocked, so threads can
 * share the timer without a lock. Set and SetIfExpired move the expiry to now plus the base
 * timeout, jittered by NextPercent; the Override methods take a timeout per call.
 */
using System;
using System.Threading;

namespace Veltelio.Utils.CommonStd.Threading {
    public class TimeKeeper {
        protected static readonly Random RandomGenerator = new Random();

        private readonly int _timeoutInSeconds;
        private readonly uint _randomTimeoutPercent;
        /// <summary>
        /// Starts at 0, so Expired is true until the first Set.
        /// </summary>
        private long _expireTime;

        public readonly TimeSpan Timeout;

        public TimeKeeper(TimeSpan timeout, uint randomTimeoutPercent = 0) {
            if (randomTimeoutPercent > 100)
                throw new ArgumentException($"Random Timeout Percent must be 0<=randomTimeoutPercent<=100 ({randomTimeoutPercent})");
            Timeout = timeout;
            // Rounding to whole seconds uses banker's rounding: 0.5 s becomes 0 and is rejected
            // below, while 1.5 s becomes 2.
            _timeoutInSeconds = (int) Math.Round(timeout.TotalSeconds);
            _randomTimeoutPercent = randomTimeoutPercent;
            if (_timeoutInSeconds <= 0)
                throw new ArgumentException("Timeout for TimeKeeper cannot be <= 0");
        }

        public bool Expired => Interlocked.Read(ref _expireTime) < DateTime.UtcNow.Ticks;

        /// <summary>
        /// Integer division truncates, so 1.9 s left reads as 1; past the expiry the result clamps
        /// to 0.
        /// </summary>
        public long SecondsRemaining => Math.Max(0, (Interlocked.Read(ref _expireTime) - DateTime.UtcNow.Ticks) / TimeSpan.TicksPerSecond);

        public TimeKeeper Set() {
            var currentTimeTicks = DateTime.UtcNow.Ticks;
            // With jitter, 120 s at 10% gives a value from 108 to 131 seconds.
            var randomSeconds = RandomGenerator.NextPercent(_timeoutInSeconds, _randomTimeoutPercent);
            var ticks = randomSeconds * TimeSpan.TicksPerSecond;
            Interlocked.Exchange(ref _expireTime, currentTimeTicks + ticks);
            return this;
        }

        public void Override(TimeSpan timeout, uint randomTimeoutPercent = 0) {
            var currentTimeTicks = DateTime.UtcNow.Ticks;
            var randomSeconds = RandomGenerator.NextPercent((int) timeout.TotalSeconds, randomTimeoutPercent);
            var ticks = randomSeconds * TimeSpan.TicksPerSecond;
            Interlocked.Exchange(ref _expireTime, currentTimeTicks + ticks);
        }

        public void OverrideDownOnly(TimeSpan timeout, uint randomTimeoutPercent = 0) {
            var currentTimeTicks = DateTime.UtcNow.Ticks;
            var randomSeconds = RandomGenerator.NextPercent((int) timeout.TotalSeconds, randomTimeoutPercent);
            var ticks = randomSeconds * TimeSpan.TicksPerSecond;
            var newExpireTime = currentTimeTicks + ticks;
            var oldExpireTime = Interlocked.Read(ref _expireTime);
            // Only moves the expiry earlier, and the compare-exchange leaves it alone if another
            // thread changed it after the read.
            if (newExpireTime < oldExpireTime)
                Interlocked.CompareExchange(ref _expireTime, newExpireTime, oldExpireTime);
        }

        public bool SetIfExpired() {
            var expireTime = Interlocked.Read(ref _expireTime);
            var currentTimeTicks = DateTime.UtcNow.Ticks;
            if (expireTime >= currentTimeTicks)
                return false;
            var randomSeconds = RandomGenerator.NextPercent(_timeoutInSeconds, _randomTimeoutPercent);
            var ticks = randomSeconds * TimeSpan.TicksPerSecond;
            // When several threads see the expiry at once, only the one whose compare-exchange
            // still finds the old value resets it and gets true.
            return Interlocked.CompareExchange(ref _expireTime, currentTimeTicks + ticks, expireTime) == expireTime;
        }
    }
}
