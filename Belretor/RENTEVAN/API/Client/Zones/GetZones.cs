/*
 * Request with only metadata; the reply is an array of Zone values.
 */
using Belretor.RENTEVAN.API.Common.Messaging;
using Belretor.RENTEVAN.Common;

namespace Belretor.RENTEVAN.API.Client.Zones
{
    public class GetZones : ApiMessageBase, IOutgoingRequest<Zone[]>
    {
        internal GetZones(Metadata metadata) : base(metadata)
        {
        }
    }
}
