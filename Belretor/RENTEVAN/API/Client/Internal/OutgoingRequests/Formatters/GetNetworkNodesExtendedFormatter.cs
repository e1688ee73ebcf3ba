/*
 * Builds the extended network-tree response from the reply to a NETWORKTREE_GET_NODES_EXTENDED
 * request, which is registered with its matching completed id. Each protocol node becomes a
 * NetworkNode holding its id, type, optional parent and child ids, and the reply status is carried
 * across with the node array.
 */
using Belretor.RENTEVAN.Protocol.Client.Protocol;
using System;
using Belretor.RENTEVAN.API.Core.OutgoingRequests;
using Belretor.RENTEVAN.API.Client.NetworkTree;
using static Belretor.RENTEVAN.Protocol.Client.Dto.ClientNetworkNodesDtos;
using static Belretor.RENTEVAN.Protocol.Core.Dto.Extensions;
using Belretor.RENTEVAN.Protocol.Client.Dto;
using Belretor.RENTEVAN.API.Common;
using System.Linq;

namespace Belretor.RENTEVAN.API.Client.Internal.OutgoingRequests.Formatters
{
    internal class GetNetworkNodesExtendedFormatter : OutgoingRequestFormatter<GetNetworkNodesExtendedRequest, RENTEVAN.API.Client.NetworkTree.GetNetworkNodesExtendedResponse, Protocol.Client.Dto.ClientNetworkNodesDtos.GetNetworkNodesExtendedResponse>
    {
        public GetNetworkNodesExtendedFormatter() : base(ClientMessageId.NETWORKTREE_GET_NODES_EXTENDED, ClientMessageId.NETWORKTREE_GET_NODES_COMPLETED_EXTENDED)
        {   
        }

        protected override RENTEVAN.API.Client.NetworkTree.GetNetworkNodesExtendedResponse CreateResponseFromDataObject(Protocol.Client.Dto.ClientNetworkNodesDtos.GetNetworkNodesExtendedResponse dto)
        {
            // A node with no ParentNodeId gets a null parent, and a null ChildNodes list becomes
            // an empty DeviceId array. Type and Status are cast by numeric value into the API
            // enumerations.
            return new RENTEVAN.API.Client.NetworkTree.GetNetworkNodesExtendedResponse(
                dto.Nodes?.Select((n) => new NetworkNode(new DeviceId(n.Id), (NodeType)n.Type, n.ParentNodeId == null ? (DeviceId?)null : new DeviceId(n.ParentNodeId.Value), n.ChildNodes?.Select((c) => new DeviceId(c)).ToArray() ?? Array.Empty<DeviceId>())).ToArray(),
                (RENTEVAN.API.Client.NetworkTree.GetNetworkNodesExtendedResponse.RequestStatus)dto.Status);
        }
    }
}
