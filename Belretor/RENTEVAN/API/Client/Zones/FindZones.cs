/*
 * Request carrying a ZoneQuery filter; the reply is a Zone array. A null query is refused in the
 * constructor.
 */
using Belretor.RENTEVAN.API.Common.Messaging;
using Belretor.RENTEVAN.Common;
using Belretor.RENTEVAN.Common.Validation;

namespace Belretor.RENTEVAN.API.Client.Zones
{
    public class FindZones : ApiMessageBase, IOutgoingRequest<Zone[]>
    {
        public ZoneQuery Query { get; }

        internal FindZones(ZoneQuery query, Metadata metadata) : base(metadata)
        {
            Ensure.NotNull(query, nameof(query));

            Query = query;
        }
    }
}
