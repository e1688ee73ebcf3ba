/*
 * Request to attach a beacon device to a zone with a signal radius. Its reply,
 * AddZoneBeaconResult, tells a missing zone apart from a duplicate beacon.
 */
using System;
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Messaging;
using Belretor.RENTEVAN.Common;
using Belretor.RENTEVAN.Common.Validation;

namespace Belretor.RENTEVAN.API.Client.Zones
{
    public class AddZoneBeacon : ApiMessageBase, IOutgoingRequest<AddZoneBeaconResult>
    {
        public Guid ZoneId { get; }
        public DeviceId BeaconId { get; }
        public sbyte BeaconRadius { get; }

        internal AddZoneBeacon(Guid zoneId, DeviceId beaconId, sbyte beaconRadius, Metadata metadata) : base(metadata)
        {
            // An empty zone Guid or a default beacon id throws here. The sbyte radius, which can
            // range from -128 to 127, is not range-checked.
            Ensure.NotEmptyGuid(zoneId, nameof(zoneId));
            Ensure.NotDefault(beaconId, nameof(beaconId));

            ZoneId = zoneId;
            BeaconId = beaconId;
            BeaconRadius = beaconRadius;
        }
    }
}
