using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Veltelio.IndoorPositioning;
using Veltelio.UnityWebService.Client;

namespace Veltelio.IndoorPositioningSystem.Host.Utils
{
    /// <summary>
    ///     Handy gadgets that are safe to be shared across multiple threads.
    /// </summary>
    public static class Extensions
    {
        private static readonly CultureInfo InvariantCultureInfo = CultureInfo.InvariantCulture;


        /// <summary>
        /// Find a parent with AvailableEvent that matches the event type, otherwise null if not found
        /// </summary>
        /// <param name="zones">Zones dictionary to search in</param>
        /// <param name="myZone">The zone criteria</param>
        /// <param name="eventType">The event to find.</param>
        /// <returns>Zone or null</returns>
        public static Zone FindEventZone(this IReadOnlyDictionary<Guid, Zone> zones, Guid? myZone, AlarmTypeCodes eventType)
        {
            // No starting zone means there is nothing to search, so the result is null rather than
            // an exception.
            if (!myZone.HasValue)
            {
                return null;
            }

            // An id missing from the dictionary ends the walk with null instead of throwing.
            if (zones.TryGetValue(myZone.Value, out var zone)) // if we got lost just stop
            {
                if (zone.AvailableEvents.Any(x => x.EventCode == eventType)) 
                    return zone;

                // Only plain zones climb to their parent; workgroup, monitoring group and unknown
                // zones stop here, so an event is never inherited through them.
                if (zone.Type != ZoneType.Workgroup && zone.Type != ZoneType.Monitoringgroup &&
                    zone.Type != ZoneType.Unknown && zone.ParentZoneId != null)
                {
                    // Recursion depth equals the parent chain length; a cycle in ParentZoneId
                    // would recurse until the stack overflows.
                    return zones.FindEventZone(zone.ParentZoneId.Value, eventType);
                }
            }
            return null;
        }

        /// <summary>
        /// Try Get the values of the keys
        /// </summary>
        /// <typeparam name="TKey">takes this type as the key type</typeparam>
        /// <typeparam name="TValue">takes this type as the output Value type</typeparam>
        /// <param name="dictionary">The dictionary to check against</param>
        /// <param name="keys">The keys</param>
        /// <param name="value">The output object that is return from the dictionary if any matched</param>
        /// <returns>Value or... default</returns>
        public static bool TryGetValue<TKey, TValue>(this IReadOnlyDictionary<TKey, TValue> dictionary, IEnumerable<TKey> keys, out TValue value)
        {
            // Keys are tried in order and the first hit wins, so put the preferred key first; an
            // empty key list returns false with value set to default.
            foreach (var k in keys)
            {
                if (dictionary.TryGetValue(k, out value))
                {
                    return true;
                }
            }
            value = default;
            return false;
        }

        /// <summary>
        /// Get all zones that are accociated to the zone
        /// </summary>
        public static List<Guid> GetSubZones(this IReadOnlyDictionary<Guid, Zone> zones, Guid zoneId)
        {
            // The starting id is always included, even if it is not in the dictionary, so the
            // result is never empty.
            var zoneGuidList = new List<Guid>{zoneId};

            // Each level scans every zone, so cost grows with zone count times depth; a parent
            // cycle would recurse without end.
            foreach (var thisZone in zones.Values.Where(x => x.ParentZoneId == zoneId))
            {
                zoneGuidList.AddRange(zones.GetSubZones(thisZone.Id));
            }
            return zoneGuidList;
        }

        /// <summary>
        /// Work interally with float and provide easy converting to/from strings 
        /// </summary>
        /// <param name="s">string with a value</param>
        /// <param name="result">float output</param>
        /// <returns>true if the value conversion were without errors and contained data</returns>
        public static bool TryParseInvariantFloat(this string s, out float result)
        {
            // Invariant culture makes "1.5" parse the same on every machine; a comma-decimal
            // locale would otherwise read it differently or fail.
            return float.TryParse(s, NumberStyles.Float, InvariantCultureInfo, out result);
        }

        public static bool TryParseInvariantInt(this string s, out int result)
        {
            return int.TryParse(s, NumberStyles.Integer, InvariantCultureInfo, out result);
        }

        /// <summary>
        /// Returns null for null, empty or unparsable text instead of 0, so callers can tell "no
        /// value" from zero.
        /// </summary>
        public static float? ToNullFloat(this string s)
        {
            return s.TryParseInvariantFloat(out var result) ? result : (float?)null;
        }
    }
}
