/*
 * Turns the plain NETWORKTREE_GET_NODES reply, which arrives as a bare Node array, into API
 * NetworkNode objects, and the constructor pairs that request id with its completed id.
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
    internal class GetNetworkNodesFormatter : OutgoingRequestFormatter<GetNetworkNodes, NetworkNode[], Node[]>
    {
        public GetNetworkNodesFormatter() : base(ClientMessageId.NETWORKTREE_GET_NODES, ClientMessageId.NETWORKTREE_GET_NODES_COMPLETED)
        {   
        }

        protected override NetworkNode[] CreateResponseFromDataObject(Node[] dto)
        {
            // A null or empty reply returns the shared empty array instead of running the
            // projection.
            if (dto == null || dto.Length < 1)
                return Array.Empty<NetworkNode>();

            return dto.Select((n) => new NetworkNode(new DeviceId(n.Id), (NodeType)n.Type, n.ParentNodeId == null ? (DeviceId?)null : new DeviceId(n.ParentNodeId.Value), n.ChildNodes?.Select((c) => new DeviceId(c)).ToArray() ?? Array.Empty<DeviceId>())).ToArray();
        }
    }
}
