using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Messaging;

namespace Belretor.RENTEVAN.API.Client.Beacons
{
    /// <summary>
    /// Event indicating that a new Beacon is connected.
    /// </summary>
    public class BeaconConnected :
        ApiMessageBase,
        IEvent
    {
        /// <summary>
        /// The ID of the Beacon.
        /// </summary>
        public DeviceId BeaconId { get; }

        /// <summary>
        /// The ID of the beacon’s parent.
        /// </summary>
        public DeviceId ParentId { get; }

        /// <summary>
        /// The ID of the Gateway up to which this Beacon is connected to.
        /// </summary>
        public DeviceId GatewayId { get; }

        internal BeaconConnected(DeviceId beaconId, DeviceId parentId, DeviceId gatewayId)
        {
            // The parent and the gateway are separate IDs, because the beacon may connect through
            // intermediate nodes before reaching its gateway.
            BeaconId = beaconId;
            ParentId = parentId;
            GatewayId = gatewayId;
        }
    }
}
