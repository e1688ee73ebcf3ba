using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Messaging;

namespace Belretor.RENTEVAN.API.Client.Beacons.Relay
{
    /// <summary>
    /// Represents event of a relay activation.
    /// </summary>
    public class RelayActivated : ApiMessageBase, IEvent
    {
        /// <summary>
        /// Identifier of a relay, that activated.
        /// </summary>
        public DeviceId RelayId { get; }

        /// <summary>
        /// Identifier of a device that triggered the relay.
        /// </summary>
        public DeviceId DeviceId { get; }

        /// <summary>
        /// RSSI value in dBm.
        /// </summary>
        public sbyte ObservedRssi { get; }

        /// <summary>
        /// The RSSI is a signed dBm value such as -60; values nearer zero mean a stronger signal.
        /// </summary>
        internal RelayActivated(DeviceId relayId, DeviceId deviceId, sbyte observedRssi)
        {
            RelayId = relayId;
            DeviceId = deviceId;
            ObservedRssi = observedRssi;
        }
    }
}
