using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Messaging;
using Belretor.RENTEVAN.Common;

namespace Belretor.RENTEVAN.API.Client.Beacons.Disconnect
{
    /// <summary>
    /// Represents event of disconnecting a a number of connect devices from a beacon.
    /// </summary>
    public class DevicesDisconnected : ApiMessageBase, IEvent
    {
        /// <summary>
        /// Identifier of a beacon, that disconnected devices.
        /// </summary>
        public DeviceId BeaconId { get; }

        /// <summary>
        /// Passes default (null) metadata to the base class, so these events carry no metadata.
        /// </summary>
        internal DevicesDisconnected(DeviceId beaconId) : base(default(Metadata))
        {
            BeaconId = beaconId;
        }
    }
}
