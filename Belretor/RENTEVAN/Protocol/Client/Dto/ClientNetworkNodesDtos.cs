/*
 * Defines protobuf messages that describe network nodes. Each Node has an id, a type byte, an
 * optional parent id and the ids of its children. GetNetworkNodesExtendedResponse returns a flat
 * array of these nodes with a byte status.
 */
using ProtoBuf;

namespace Belretor.RENTEVAN.Protocol.Client.Dto
{
    public static class ClientNetworkNodesDtos
    {
        [ProtoContract]
        public class Node
        {
            private Node() { }
            public Node(ulong id, byte type, ulong? parentNodeId, ulong[] childNodes)
            {
                Id = id;
                Type = type;
                ParentNodeId = parentNodeId;
                ChildNodes = childNodes;
            }

            [ProtoMember(1)]
            public readonly ulong Id;
            [ProtoMember(2)]
            public readonly byte Type;
            /// <summary>
            /// A null ParentNodeId is left out of the encoding.
            /// </summary>
            [ProtoMember(3)]
            public readonly ulong? ParentNodeId;
            /// <summary>
            /// ChildNodes holds ids, not nested Node objects, so resolving a child means finding
            /// its id among the response's Nodes.
            /// </summary>
            [ProtoMember(4)]
            public readonly ulong[] ChildNodes;
        }

        [ProtoContract]
        public class GetNetworkNodesExtendedResponse
        {
            private GetNetworkNodesExtendedResponse() { }
            public GetNetworkNodesExtendedResponse(Node[] nodes, byte status)
            {
                Nodes = nodes;
                Status = status;
            }

            [ProtoMember(1)]
            public readonly Node[] Nodes;
            [ProtoMember(2)]
            public readonly byte Status;
        }
    }
}
