using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Messaging;
using Belretor.RENTEVAN.Common;

namespace Belretor.RENTEVAN.API.Client.Beacons.Disconnect
{
    /// <summary>
    /// Represents a request to disconnect all devices from a beacon.
    /// </summary>
    public class DisconnectDevicesRequest : ApiMessageBase, IOutgoingRequest<DisconnectDevicesResponse>
    {
        /// <summary>
        /// A default beacon id is not rejected here, unlike GetBeacon.
        /// </summary>
        public DisconnectDevicesRequest(DeviceId beaconId, Metadata metadata) : base(metadata)
        {
            BeaconId = beaconId;
        }

        /// <summary>
        /// Identifier of a beacon.
        /// </summary>
        public DeviceId BeaconId { get; }
    }
}
