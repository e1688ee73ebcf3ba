/*
 * Metadata-only request answered by GetNetworkNodesExtendedResponse, which gives the nodes
 * together with a request status.
 */
using Belretor.RENTEVAN.API.Common.Messaging;
using Belretor.RENTEVAN.Common;

namespace Belretor.RENTEVAN.API.Client.NetworkTree
{
    public class GetNetworkNodesExtendedRequest : ApiMessageBase, IOutgoingRequest<GetNetworkNodesExtendedResponse>
    {
        public GetNetworkNodesExtendedRequest(Metadata metadata) : base(metadata)
        {
        }
    }
}
