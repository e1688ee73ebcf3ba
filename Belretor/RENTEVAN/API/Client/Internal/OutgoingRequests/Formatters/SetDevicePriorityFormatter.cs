/*
 * Sends a new priority for one device and turns the server's SetDevicePriorityResult into a
 * SetDevicePriorityResponse. The base constructor receives the outgoing message id and the
 * matching completion id.
 */
using Belretor.RENTEVAN.Protocol.Client.Protocol;
using Belretor.RENTEVAN.API.Client.Devices.DevicePriority;
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Core.OutgoingRequests;
using SetDevicePriorityDto = Belretor.RENTEVAN.Protocol.Client.Dto.ClientDevicePriorityDtos.SetDevicePriority;
using SetDevicePriorityResultDto = Belretor.RENTEVAN.Protocol.Client.Dto.ClientDevicePriorityDtos.SetDevicePriorityResult;

namespace Belretor.RENTEVAN.API.Client.Internal.OutgoingRequests.Formatters
{
	internal class
		SetDevicePriorityFormatter : OutgoingRequestFormatter<SetDevicePriorityRequest, SetDevicePriorityResponse,
		SetDevicePriorityDto,
		SetDevicePriorityResultDto>
	{
		public SetDevicePriorityFormatter()
			: base(ClientMessageId.DEVICE_PRIORITY_SET, ClientMessageId.DEVICE_PRIORITY_SET_COMPLETED)
		{
		}

		protected override SetDevicePriorityDto CreateDataObjectFromRequest(SetDevicePriorityRequest request)
		{
			// The device id is converted here with an explicit cast to ulong where other
			// formatters call ToULong. Priority is sent unchanged.
			return new SetDevicePriorityDto((ulong) request.DeviceId, request.Priority);
		}

		protected override SetDevicePriorityResponse CreateResponseFromDataObject(SetDevicePriorityResultDto dto)
		{
			// The response takes its device id from the reply, not the request, and casts Status
			// to RequestStatus without range checks. It copies Error and passes null as the fourth
			// argument.
			return new SetDevicePriorityResponse((DeviceId) dto.DeviceId,
				(SetDevicePriorityResponse.RequestStatus) dto.Status,
				dto.Error, null);
		}
	}
}
