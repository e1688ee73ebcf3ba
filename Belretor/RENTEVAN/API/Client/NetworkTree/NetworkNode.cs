/*
 * One node of the network tree, linked to its parent by id and to its children by an array of ids.
 */
using Belretor.RENTEVAN.API.Common;

namespace Belretor.RENTEVAN.API.Client.NetworkTree
{
    public class NetworkNode
    {
        public DeviceId Id { get; }
        public NodeType Type { get; }
        /// <summary>
        /// This id is nullable, so a node without a parent can leave it null.
        /// </summary>
        public DeviceId? ParentNodeId { get; }
        public DeviceId[] ChildNodes { get; }

        internal NetworkNode(DeviceId id, NodeType type, DeviceId? parentNodeId, DeviceId[] childNodes)
        {
            Id = id;
            Type = type;
            ParentNodeId = parentNodeId;
            ChildNodes = childNodes;
        }
    }
}
