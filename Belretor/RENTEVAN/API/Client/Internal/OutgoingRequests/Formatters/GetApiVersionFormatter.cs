/*
 * Maps a gateway API version request to its protocol DTO and the protocol reply back to the API
 * response. The using alias makes GetApiVersionResponse mean the API type. That is why the
 * protocol reply type is written out in full wherever it appears.
 */
using Belretor.RENTEVAN.Protocol.Client.Protocol;
using Belretor.RENTEVAN.API.Client.Gateways;
using Belretor.RENTEVAN.API.Core.OutgoingRequests;
using Belretor.RENTEVAN.Common.Utils;
using static Belretor.RENTEVAN.Protocol.Client.Dto.ClientGatewayDtos;
using GetApiVersionResponse = Belretor.RENTEVAN.API.Client.Gateways.GetApiVersionResponse;

namespace Belretor.RENTEVAN.API.Client.Internal.OutgoingRequests.Formatters
{

	internal class GetApiVersionFormatter : OutgoingRequestFormatter<GetApiVersionRequest, GetApiVersionResponse, GetApiVersion, Protocol.Client.Dto.ClientGatewayDtos.GetApiVersionResponse>
	{

		internal GetApiVersionFormatter()
            : base(ClientMessageId.GATEWAY_GET_API_VERSION, 
                ClientMessageId.GATEWAY_GET_API_VERSION_RESPONSE)
        {}

	    protected override GetApiVersion CreateDataObjectFromRequest(GetApiVersionRequest request)
	    {
            // Only the gateway id is sent, converted with ToULong.
            return new GetApiVersion(request.GatewayId.ToULong());	       
	    }

	    protected override GetApiVersionResponse CreateResponseFromDataObject(Protocol.Client.Dto.ClientGatewayDtos.GetApiVersionResponse dto)
	    {
            // The result code is cast into the API's nested ResultCode enum. The version string is
            // passed as received and the error message is left null.
            return new GetApiVersionResponse(
                Enumeration.Cast<GetApiVersionResponse.ResultCode>(dto.ResultCode), 
                apiVersion: dto.ApiVersion, 
                errorMessage: null);
	    }
    }
}
