/*
 * Returns the entries read from one relay together with a status code; the base response counts as
 * successful only when Status is Success.
 */
using System.Collections.Generic;
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Messaging;

namespace Belretor.RENTEVAN.API.Client.Beacons.Relay
{
    /// <summary>
    /// Represents information about all available relay entries.
    /// </summary>
    public class GetRelayEntriesResponse : Response
    {
        public DeviceId RelayId { get; }
        /// <summary>
        /// The caller's list reference is stored as is, not copied, and it may be empty.
        /// </summary>
        public List<RelayEntry> Entries { get; }
        public StatusCode Status { get; }

        internal GetRelayEntriesResponse(DeviceId relayId, List<RelayEntry> entries, StatusCode status, string errorMessage = null) : base(status == StatusCode.Success, errorMessage)
        {
            RelayId = relayId;
            Entries = entries;
            Status = status;
        }
    }
}
