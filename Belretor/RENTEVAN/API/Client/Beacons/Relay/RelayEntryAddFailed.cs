using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Messaging;

namespace Belretor.RENTEVAN.API.Client.Beacons.Relay
{
    /// <summary>
    /// Represents failure of adding a relay entry.
    /// </summary>
    public class RelayEntryAddFailed : ApiMessageBase, IEvent
    {
        /// <summary>
        /// Identifier of a relay where the entry should have been added.
        /// </summary>
        public DeviceId RelayId { get; }

        /// <summary>
        /// Identifier of a particular entry.
        /// </summary>
        public ulong RelayEntryIdentifier { get; }

        public StatusCode Status { get; }

        /// <summary>
        /// A failed add still carries the identifier that was requested, so callers can match the
        /// failure to their request.
        /// </summary>
        internal RelayEntryAddFailed(DeviceId relayId, ulong relayEntryIdentifier, StatusCode status)
        {
            RelayId = relayId;
            RelayEntryIdentifier = relayEntryIdentifier;
            Status = status;
        }
    }
}
