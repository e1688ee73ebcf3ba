using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Messaging;

namespace Belretor.RENTEVAN.API.Client.Beacons
{
    /// <summary>
    /// Event indicating that a Beacon has been disconnected.
    /// </summary>
    public class BeaconDisconnected :
        ApiMessageBase,
        IEvent
    {
        /// <summary>
        /// The ID of the Beacon.
        /// </summary>
        public DeviceId BeaconId { get; }

        internal BeaconDisconnected(DeviceId beaconId)
        {
            // Only the beacon ID is carried, so any earlier parent or gateway has to be looked up
            // elsewhere.
            BeaconId = beaconId;
        }
    }
}
