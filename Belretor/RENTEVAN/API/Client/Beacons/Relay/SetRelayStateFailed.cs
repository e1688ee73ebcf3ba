using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Messaging;

namespace Belretor.RENTEVAN.API.Client.Beacons.Relay
{
    /// <summary>
    /// Represents failure of seting the state of a relay.
    /// </summary>
    public class SetRelayStateFailed : ApiMessageBase, IEvent
    {
        /// <summary>
        /// Identifier of a relay to set the state of.
        /// </summary>
        public DeviceId RelayId { get; }

        /// <summary>
        /// State represents the digital output line state of the relay that this API request is sent.
        /// </summary>
        public byte State { get; }

        public StatusCode Status { get; }

        /// <summary>
        /// State is the raw byte reported, not RelayState, so values outside that enum can appear
        /// here.
        /// </summary>
        internal SetRelayStateFailed(DeviceId relayId, byte state, StatusCode status)
        {
            RelayId = relayId;
            State = state;
            Status = status;
        }
    }
}
