/*
 * Parses each epoch date lazily on first access and then caches it.
 */
using System;

namespace Veltelio.Utils.CommonStd.FromCommon.Tools
{
    /// <summary>
    /// Provides common timestamp origins
    /// </summary>
    public static class Origin
    {
        static DateTime? _origin1980;
        /// <summary>
        /// DateTime.Parse uses the current culture and returns DateTimeKind.Unspecified, not UTC.
        /// </summary>
        public static DateTime Origin1980 => (_origin1980 ?? (_origin1980 = DateTime.Parse("1980-01-01"))).Value;

        static DateTime? _origin1970;
        public static DateTime Origin1970 => (_origin1970 ?? (_origin1970 = DateTime.Parse("1970-01-01"))).Value;
    }
}
