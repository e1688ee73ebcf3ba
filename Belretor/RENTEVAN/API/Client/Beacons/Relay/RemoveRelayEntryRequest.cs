using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Messaging;
using Belretor.RENTEVAN.Common;
using Belretor.RENTEVAN.Common.Validation;

namespace Belretor.RENTEVAN.API.Client.Beacons.Relay
{
    /// <summary>
    /// Represents request to remove relay entry.
    /// </summary>
    public class RemoveRelayEntryRequest : ApiMessageBase, IOutgoingRequest<RemoveRelayEntryResponse>
    {
        /// <summary>
        /// Identifier of a relay from where relay entry should be removed.
        /// </summary>
        public DeviceId RelayId { get; }

        /// <summary>
        /// Identifier of a particular entry.
        /// </summary>
        public ulong RelayEntryIdentifier { get; }

        /// <summary>
        /// Neither value is validated, so a default relay id or an identifier of 0 is sent as it
        /// stands. The entry type travels in metadata.
        /// </summary>
        public RemoveRelayEntryRequest(DeviceId relayId, ulong relayEntryIdentifier, Metadata metadata) : base(metadata)
        {
            RelayId = relayId;
            RelayEntryIdentifier = relayEntryIdentifier;
        }
    }
}
