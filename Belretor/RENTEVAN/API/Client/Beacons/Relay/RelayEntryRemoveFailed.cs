using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Messaging;

namespace Belretor.RENTEVAN.API.Client.Beacons.Relay
{
    /// <summary>
    /// Represents failure of removing a relay entry.
    /// </summary>
    public class RelayEntryRemoveFailed : ApiMessageBase, IEvent
    {
        /// <summary>
        /// Identifier of a relay where the entry should have been removed.
        /// </summary>
        public DeviceId RelayId { get; }

        /// <summary>
        /// Identifier of a particular entry.
        /// </summary>
        public ulong RelayEntryIdentifier { get; }

        public StatusCode Status { get; }

        /// <summary>
        /// The identifier is the one that was requested, so a failure can be matched to its
        /// request; Status gives the reason.
        /// </summary>
        internal RelayEntryRemoveFailed(DeviceId relayId, ulong relayEntryIdentifier, StatusCode status)
        {
            RelayId = relayId;
            RelayEntryIdentifier = relayEntryIdentifier;
            Status = status;
        }
    }
}
