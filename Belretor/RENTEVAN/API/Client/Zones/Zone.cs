/*
 * Zone data returned by the zone queries: a Zone with its name, timestamps and beacons array, and
 * each ZoneBeacon with its device, radius and time added.
 */
using System;
using Belretor.RENTEVAN.API.Common;

namespace Belretor.RENTEVAN.API.Client.Zones
{
    public class Zone
    {
        public Guid Id { get; }
        public string Name { get; }
        public ZoneBeacon[] Beacons { get; }
        public DateTime Created { get; }
        public DateTime Modified { get; }

        /// <summary>
        /// beacons is the last parameter although Beacons is the third property. The array
        /// reference is stored as given, with no null check.
        /// </summary>
        internal Zone(Guid id, string name, DateTime created, DateTime modified, ZoneBeacon[] beacons)
        {
            Id = id;
            Name = name;
            Beacons = beacons;
            Created = created;
            Modified = modified;
        }
    }

    public class ZoneBeacon
    {
        public DeviceId BeaconId { get; }
        /// <summary>
        /// Held as an int, wider than the sbyte radius sent by AddZoneBeacon and UpdateZoneBeacon.
        /// </summary>
        public int SignalRadius { get; }
        public DateTime Added { get; }

        internal ZoneBeacon(DeviceId beaconId, int signalRadius, DateTime added)
        {
            BeaconId = beaconId;
            SignalRadius = signalRadius;
            Added = added;
        }
    }
}
