/*
 * Event that a relay has removed an entry; it carries the same two identifiers as the added event.
 */
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Messaging;

namespace Belretor.RENTEVAN.API.Client.Beacons.Relay
{
    public class RelayEntryRemoved : ApiMessageBase, IEvent
    {
        public DeviceId RelayId { get; }

        /// <summary>
        /// Identifier of a particular entry.
        /// </summary>
        public ulong RelayEntryIdentifier { get; }

        /// <summary>
        /// Internal, so only this assembly creates the event; callers only read it.
        /// </summary>
        internal RelayEntryRemoved(DeviceId relayId, ulong relayEntryIdentifier)
        {
            RelayId = relayId;
            RelayEntryIdentifier = relayEntryIdentifier;
        }
    }
}
