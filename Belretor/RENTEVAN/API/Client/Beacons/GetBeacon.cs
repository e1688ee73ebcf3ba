using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Messaging;
using Belretor.RENTEVAN.Common;
using Belretor.RENTEVAN.Common.Validation;

namespace Belretor.RENTEVAN.API.Client.Beacons
{
    /// <summary>
    /// Represents a request to find a particular beacon.
    /// </summary>
    public class GetBeacon : ApiMessageBase, IOutgoingRequest<Beacon>
    {
        internal GetBeacon(DeviceId id, Metadata metadata) : base(metadata)
        {
            // A default DeviceId is rejected before the request is sent, so a lookup is never made
            // for an empty id.
            Ensure.NotDefault(id, nameof(id));

            Id = id;
        }

        /// <summary>
        /// Identifier of a beacon to look for.
        /// </summary>
        public DeviceId Id { get; }
    }
}
