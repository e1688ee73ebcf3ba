/*
 * Event that a relay has added an entry, identified by relay and entry identifier.
 */
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Messaging;

namespace Belretor.RENTEVAN.API.Client.Beacons.Relay
{
    public class RelayEntryAdded : ApiMessageBase, IEvent
    {
        public DeviceId RelayId { get; }

        /// <summary>
        /// Identifier of a particular entry.
        /// </summary>
        public ulong RelayEntryIdentifier { get; }

        /// <summary>
        /// Internal, so client code only receives this event and cannot construct it.
        /// </summary>
        internal RelayEntryAdded(DeviceId relayId, ulong relayEntryIdentifier)
        {
            RelayId = relayId;
            RelayEntryIdentifier = relayEntryIdentifier;
        }
    }
}
