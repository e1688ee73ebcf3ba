/*
 * Request to change the signal radius of a beacon already in a zone; the reply is an
 * UpdateZoneBeaconResult.
 */
using System;
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Messaging;
using Belretor.RENTEVAN.Common;
using Belretor.RENTEVAN.Common.Validation;

namespace Belretor.RENTEVAN.API.Client.Zones
{
    public class UpdateZoneBeacon : ApiMessageBase, IOutgoingRequest<UpdateZoneBeaconResult>
    {
        public Guid ZoneId { get; }
        public DeviceId BeaconId { get; }
        public sbyte BeaconRadius { get; }

        internal UpdateZoneBeacon(Guid zoneId, DeviceId beaconId, sbyte beaconRadius, Metadata metadata) : base(metadata)
        {
            // An empty zone Guid or a default beacon id throws here. The sbyte radius, which can
            // range from -128 to 127, is stored without a range check.
            Ensure.NotEmptyGuid(zoneId, nameof(zoneId));
            Ensure.NotDefault(beaconId, nameof(beaconId));

            ZoneId = zoneId;
            BeaconId = beaconId;
            BeaconRadius = beaconRadius;
        }
    }
}
