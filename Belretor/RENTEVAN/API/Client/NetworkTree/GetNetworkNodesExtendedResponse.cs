/*
 * Network node reply with a status; the base success flag is true only for Success.
 */
using Belretor.RENTEVAN.API.Common.Messaging;

namespace Belretor.RENTEVAN.API.Client.NetworkTree
{
    public class GetNetworkNodesExtendedResponse : Response
    {
        public NetworkNode[] Nodes { get; }
        public RequestStatus Status { get; }

        /// <summary>
        /// No error message is passed to the base, so Status alone describes a failure, and Nodes
        /// is stored as given even when the request failed.
        /// </summary>
        internal GetNetworkNodesExtendedResponse(NetworkNode[] nodes, RequestStatus status) : base(status == RequestStatus.Success, null)
        {
            Nodes = nodes;
            Status = status;
        }

        public enum RequestStatus
        {
            Success,
            Timeout,
            Fail
        }
    }
}
