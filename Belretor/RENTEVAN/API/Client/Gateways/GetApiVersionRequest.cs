/*
 * Outgoing request asking a gateway for its API version. Implementing
 * IOutgoingRequest<GetApiVersionResponse> ties it to that response type, and the metadata goes to
 * the base class.
 */
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Messaging;
using Belretor.RENTEVAN.Common;

namespace Belretor.RENTEVAN.API.Client.Gateways
{
    public class GetApiVersionRequest : ApiMessageBase, IOutgoingRequest<GetApiVersionResponse>
    {
        public GetApiVersionRequest(DeviceId gatewayId, Metadata metadata) : base(metadata)
        {
            GatewayId = gatewayId;
        }

        public DeviceId GatewayId { get; }
    }
}
