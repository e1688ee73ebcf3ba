/*
 * Names the relay, and optionally one entry, whose entries RequestRelayEntries asks for; any entry
 * type filter travels in the metadata, not here.
 */
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Messaging;
using Belretor.RENTEVAN.Common;
using Belretor.RENTEVAN.Common.Validation;

namespace Belretor.RENTEVAN.API.Client.Beacons.Relay
{
    /// <summary>
    /// Represents a request to fetch all available relay entries.
    /// </summary>
    public class GetRelayEntriesRequest : ApiMessageBase, IOutgoingRequest<GetRelayEntriesResponse>
    {
        public DeviceId RelayId { get; }
        /// <summary>
        /// Null asks for all entries instead of one.
        /// </summary>
        public ulong? RelayEntryIdentifier { get; }

        public GetRelayEntriesRequest(DeviceId relayId, ulong? relayEntryIdentifier, Metadata metadata) : base(metadata)
        {
            // A default relay identifier throws before any property is set, so a built request
            // always names a relay.
            Ensure.NotDefault(relayId, nameof(relayId));

            RelayId = relayId;
            RelayEntryIdentifier = relayEntryIdentifier;
        }
    }
    
}
