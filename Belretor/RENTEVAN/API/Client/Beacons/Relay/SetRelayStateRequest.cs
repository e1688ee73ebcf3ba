using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Messaging;
using Belretor.RENTEVAN.Common;
using Belretor.RENTEVAN.Common.Validation;

namespace Belretor.RENTEVAN.API.Client.Beacons.Relay
{
    /// <summary>
    /// Represents a request to set the state of a relay.
    /// </summary>
    public class SetRelayStateRequest : ApiMessageBase, IOutgoingRequest<SetRelayStateResponse>
    {
        /// <summary>
        /// Identifier of a relay to set the state of.
        /// </summary>
        public DeviceId RelayId { get; }

        /// <summary>
        /// State represents the digital output line state of the relay that this API request is sent.
        /// </summary>
        public RelayState State { get; }

        /// <summary>
        /// The state is not checked against the enum here, unlike the actions in
        /// AddRelayEntryRequest, so cast values go out unchecked.
        /// </summary>
        public SetRelayStateRequest(DeviceId relayId, RelayState state, Metadata metadata) : base(metadata)
        {
            Ensure.NotDefault(relayId, nameof(relayId));

            RelayId = relayId;
            State = state;
        }
    }
}
