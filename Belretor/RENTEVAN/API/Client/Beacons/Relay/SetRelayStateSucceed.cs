using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Messaging;

namespace Belretor.RENTEVAN.API.Client.Beacons.Relay
{
    /// <summary>
    /// Represents success of seting the state of a relay.
    /// </summary>
    public class SetRelayStateSucceed : ApiMessageBase, IEvent
    {
        /// <summary>
        /// Identifier of a relay to set the state of.
        /// </summary>
        public DeviceId RelayId { get; }

        /// <summary>
        /// State represents the digital output line state of the relay that this API request is sent.
        /// </summary>
        public byte State { get; }

        /// <summary>
        /// State is the raw output-line byte reported by the relay.
        /// </summary>
        internal SetRelayStateSucceed(DeviceId relayId, byte state)
        {
            RelayId = relayId;
            State = state;
        }
    }
}
