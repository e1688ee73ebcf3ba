using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Messaging;

namespace Belretor.RENTEVAN.API.Client.Beacons.Relay
{
    /// <summary>
    /// Represents a result of the remove relay entry request.
    /// </summary>
    public class RemoveRelayEntryResponse : Response
    {
        /// <summary>
        /// Identifier of a relay from where relay entry should be removed.
        /// </summary>
        public DeviceId RelayId { get; }

        /// <summary>
        /// Identifier of a particular entry.
        /// </summary>
        public ulong RelayEntryIdentifier { get; }

        public StatusCode Status { get; }

        /// <summary>
        /// Success is derived only from Status equalling StatusCode.Success; the error message does
        /// not affect it.
        /// </summary>
        internal RemoveRelayEntryResponse(DeviceId relayId, ulong relayEntryIdentifier, StatusCode status, string errorMessage = null) : base(status == StatusCode.Success, errorMessage)
        {
            RelayId = relayId;
            RelayEntryIdentifier = relayEntryIdentifier;
            Status = status;
        }
    }
}
