using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Messaging;
using Belretor.RENTEVAN.Common;
using Belretor.RENTEVAN.Common.Validation;

namespace Belretor.RENTEVAN.API.Client.Beacons
{
    /// <summary>
    /// Represents a request to find all beacons matching a query.
    /// </summary>
    public class FindBeacons : ApiMessageBase, IOutgoingRequest<Beacon[]>
    {
        /// <summary>
        /// A beacon query.
        /// </summary>
        public BeaconQuery Query { get; }

        internal FindBeacons(BeaconQuery query, Metadata metadata) : base(metadata)
        {
            // Throws at construction, before sending, so a request never carries a null query.
            Ensure.NotNull(query, nameof(query));

            Query = query;
        }
    }
}
