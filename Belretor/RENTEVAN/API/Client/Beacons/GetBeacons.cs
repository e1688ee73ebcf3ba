using Belretor.RENTEVAN.API.Common.Messaging;
using Belretor.RENTEVAN.Common;

namespace Belretor.RENTEVAN.API.Client.Beacons
{
    /// <summary>
    /// Represents a request to list all available beacons.
    /// </summary>
    public class GetBeacons : ApiMessageBase, IOutgoingRequest<Beacon[]>
    {
        /// <summary>
        /// Carries only metadata; the request has no filter of its own.
        /// </summary>
        internal GetBeacons(Metadata metadata) : base(metadata) { }
    }
}
