/*
 * Memoizes a DateTime-to-string formatter by handing back the last string until a call's time
 * differs from the last formatted time at the configured precision, as judged by the
 * ClrExtensions.MilitaryTime helpers. The subclass puts the same check-and-refresh inside a lock,
 * because the base class reads and writes its cached pair without synchronization.
 */
using System;

using Veltelio.Utils.CommonStd.Threading;

namespace Veltelio.Utils.CommonStd {
    public class CachedTimeFormatter {
        private readonly Func<DateTime, string> _formatter;
        private readonly ClrExtensions.MilitaryTime.Precision _cacheTime;
        private string _cache;
        private DateTime _time = DateTime.MinValue;
        
        public CachedTimeFormatter(Func<DateTime, string> formatter, ClrExtensions.MilitaryTime.Precision cacheTime) {
            _formatter = formatter;
            _cacheTime = cacheTime;
        }

        /// <summary>
        /// The switch only picks which comparison applies; a hit returns the cached string, and
        /// every miss falls through to format anew.
        /// </summary>
        public string CacheFormat(DateTime dt) {
            switch (_cacheTime) {
                case ClrExtensions.MilitaryTime.Precision.Date:
                    if (ClrExtensions.MilitaryTime.SameDate(dt, _time))
                        return _cache;
                    break;
                case ClrExtensions.MilitaryTime.Precision.Hour:
                    if (ClrExtensions.MilitaryTime.SameHour(dt, _time))
                        return _cache;
                    break;
                case ClrExtensions.MilitaryTime.Precision.Minute:
                    if (ClrExtensions.MilitaryTime.SameMinute(dt, _time))
                        return _cache;
                    break;
                case ClrExtensions.MilitaryTime.Precision.Second:
                    if (ClrExtensions.MilitaryTime.SameSecond(dt, _time))
                        return _cache;
                    break;
                case ClrExtensions.MilitaryTime.Precision.Millisecond:
                    if (ClrExtensions.MilitaryTime.SameMillisecond(dt, _time))
                        return _cache;
                    break;
                default:
                    // A precision outside the five handled values throws before the formatter
                    // runs, so the cache is left untouched.
                    throw new ArgumentOutOfRangeException();
            }

            // The string and the time it came from are stored together, so later calls compare
            // against the time that produced this string.
            _cache = _formatter.Invoke(dt);
            _time = dt;
            return _cache;
        }
    }

    public class ThreadSafeCachedTimeFormatter : CachedTimeFormatter {
        private readonly object _lock = new object();

        public ThreadSafeCachedTimeFormatter(Func<DateTime, string> formatter, ClrExtensions.MilitaryTime.Precision cacheTime) : base(formatter, cacheTime) { }

        /// <summary>
        /// The lock makes the cache test and the update of both cached fields one step per call.
        /// </summary>
        public new string CacheFormat(DateTime dt) {
            lock (_lock) {
                return base.CacheFormat(dt);
            }
        }
    }
}
