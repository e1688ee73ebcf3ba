/*
 * Turns a request to disconnect devices from one beacon into its wire DTO, and converts the
 * generic RequestCompleted reply into a DisconnectDevicesResponse. The base constructor receives
 * the outgoing message id and the id of the completion message it matches.
 */
using Belretor.RENTEVAN.Protocol.Client.Protocol;
using Belretor.RENTEVAN.API.Client.Beacons.Disconnect;
using Belretor.RENTEVAN.API.Core.OutgoingRequests;
using Belretor.RENTEVAN.Common.Utils;
using static Belretor.RENTEVAN.Protocol.Core.Dto.CommonDtos;
using DisconnectDevicesDto = Belretor.RENTEVAN.Protocol.Client.Dto.ClientBeaconDtos.DisconnectDevices;

namespace Belretor.RENTEVAN.API.Client.Internal.OutgoingRequests.Formatters
{
	internal class
		DisconnectDevicesFormatter : OutgoingRequestFormatter<DisconnectDevicesRequest, DisconnectDevicesResponse,
		DisconnectDevicesDto, RequestCompleted>
	{
		internal DisconnectDevicesFormatter()
			: base(ClientMessageId.BEACON_DISCONNECT_DEVICES, ClientMessageId.BEACON_DISCONNECT_DEVICES_COMPLETED)
		{
		}

		protected override DisconnectDevicesDto CreateDataObjectFromRequest(DisconnectDevicesRequest request)
		{
			// The beacon id is the only field sent, flattened to a ulong.
			return new DisconnectDevicesDto(request.BeaconId.ToULong());
		}

		protected override DisconnectDevicesResponse CreateResponseFromDataObject(RequestCompleted dto)
		{
			// Status goes through Enumeration.Cast to become a ResultCode instead of a plain enum
			// cast, and Error passes through unchanged.
			return new DisconnectDevicesResponse(Enumeration.Cast<DisconnectDevicesResponse.ResultCode>(dto.Status),
				dto.Error);
		}
	}
}
