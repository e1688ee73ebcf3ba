/*
 * Extensions on IBackendConnection that read the network tree in two forms. One returns the node
 * array directly; the other returns a response that also carries a status.
 */
using System.Threading.Tasks;
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.Common;

namespace Belretor.RENTEVAN.API.Client.NetworkTree
{
    public static class ConnectionExtensions
    {
        public static Task<NetworkNode[]> GetNetworkNodes(this IBackendConnection connection, Metadata metadata = null)
        {
            return connection.SendRequest<GetNetworkNodes, NetworkNode[]>(new GetNetworkNodes(metadata));
        }
        
        /// <summary>
        /// With the extended form, a caller can tell Success, Timeout and Fail apart through the
        /// Status of the response.
        /// </summary>
        public static Task<GetNetworkNodesExtendedResponse> GetNetworkNodesExtended(this IBackendConnection connection, Metadata metadata = null)
        {
            return connection.SendRequest<GetNetworkNodesExtendedRequest, GetNetworkNodesExtendedResponse>(new GetNetworkNodesExtendedRequest(metadata));
        }
    }
}
