using System;
using System.Collections.Generic;

namespace Veltelio.Utils.CommonStd.ClrExtensions
{
    /// <summary>
    /// Extensions the callers import from Veltelio.Utils.CommonStd.ClrExtensions.
    /// </summary>
    public static class ClrExtensions
    {
        private static readonly TimeZoneInfo NorwayTimeZone = TimeZoneInfo.FindSystemTimeZoneById("Europe/Oslo");

        /// <summary>
        /// The value for the key, or the default (null) when the key is missing.
        /// </summary>
        public static TValue GetValueOrNull<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key)
            => dictionary.TryGetValue(key, out var value) ? value : default;

        public static string ToJson(this object value) => Newtonsoft.Json.JsonConvert.SerializeObject(value);

        /// <summary>
        /// A UTC (or unspecified) time as local time in Norway; a local time is taken as UTC first.
        /// </summary>
        public static DateTime ToNorwayLocalTime(this DateTime time)
            => TimeZoneInfo.ConvertTimeFromUtc(DateTime.SpecifyKind(time.Kind == DateTimeKind.Local ? time.ToUniversalTime() : time, DateTimeKind.Utc), NorwayTimeZone);
    }
}
