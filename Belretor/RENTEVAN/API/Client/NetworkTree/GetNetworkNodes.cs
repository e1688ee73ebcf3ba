/*
 * Request for the network nodes, carrying only metadata and answered with a NetworkNode array.
 */
using Belretor.RENTEVAN.API.Common.Messaging;
using Belretor.RENTEVAN.Common;

namespace Belretor.RENTEVAN.API.Client.NetworkTree
{
    public class GetNetworkNodes : ApiMessageBase, IOutgoingRequest<NetworkNode[]>
    {
        public GetNetworkNodes(Metadata metadata) : base(metadata)
        {
        }
    }
}
