/*
 * Request to detach a beacon from a zone; the reply is a RemoveZoneBeaconResult.
 */
using System;
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Messaging;
using Belretor.RENTEVAN.Common;
using Belretor.RENTEVAN.Common.Validation;

namespace Belretor.RENTEVAN.API.Client.Zones
{
    public class RemoveZoneBeacon : ApiMessageBase, IOutgoingRequest<RemoveZoneBeaconResult>
    {
        public Guid ZoneId { get; }
        public DeviceId BeaconId { get; }

        internal RemoveZoneBeacon(Guid zoneId, DeviceId beaconId, Metadata metadata) : base(metadata)
        {
            // Both ids are checked in order, so an empty zone Guid throws before the beacon id is
            // looked at.
            Ensure.NotEmptyGuid(zoneId, nameof(zoneId));
            Ensure.NotDefault(beaconId, nameof(beaconId));

            ZoneId = zoneId;
            BeaconId = beaconId;
        }
    }
}
