using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Messaging;

namespace Belretor.RENTEVAN.API.Client.Beacons.Relay
{
    /// <summary>
    /// Represents a result of the add relay entry request.
    /// </summary>
    public class AddRelayEntryResponse : Response
    {
        /// <summary>
        /// Identifier of a relay to set the state of.
        /// </summary>
        public DeviceId RelayId { get; }

        /// <summary>
        /// Identifier of a particular entry.
        /// </summary>
        public ulong RelayEntryIdentifier { get; }

        public StatusCode Status { get; }

        /// <summary>
        /// Success is derived from Status alone, so any status other than Success marks the
        /// response as failed even without an error message.
        /// </summary>
        internal AddRelayEntryResponse(DeviceId relayId, ulong relayEntryIdentifier, StatusCode status, string errorMessage = null) : base(status == StatusCode.Success, errorMessage)
        {
            RelayId = relayId;
            RelayEntryIdentifier = relayEntryIdentifier;
            Status = status;
        }
    }
}
