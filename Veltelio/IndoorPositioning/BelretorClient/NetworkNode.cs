/*
 * Describes one node by its type and Id, its parent's Id and its children's Ids; Id can be set
 * only within its own assembly.
 */
using Veltelio.IndoorPositioning.BelretorClient;

namespace Veltelio.IndoorPositioning.BelretorClient
{
    public class NetworkNode
    {
        public NodeType Type { get; set; }
        public string Id { get; internal set; }
        public string ParentNodeId { get; set; }
        public string[] ChildNodes { get; set; }
    }
}
