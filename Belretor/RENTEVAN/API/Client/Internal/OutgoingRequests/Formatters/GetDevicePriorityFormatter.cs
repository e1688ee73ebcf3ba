/*
 * Asks for one device's priority and maps the reply to a DevicePriority, or to null when the reply
 * carries no priority. The constructor pairs the outgoing message id with the id of its completion
 * message.
 */
using Belretor.RENTEVAN.Protocol.Client.Protocol;
using Belretor.RENTEVAN.API.Client.Devices.DevicePriority;
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Core.OutgoingRequests;
using GetDevicePriorityDto = Belretor.RENTEVAN.Protocol.Client.Dto.ClientDevicePriorityDtos.GetDevicePriority;
using GetDevicePriorityResultDto = Belretor.RENTEVAN.Protocol.Client.Dto.ClientDevicePriorityDtos.GetDevicePriorityResult;

namespace Belretor.RENTEVAN.API.Client.Internal.OutgoingRequests.Formatters
{
	internal class
		GetDevicePriorityFormatter : OutgoingRequestFormatter<GetDevicePriority, DevicePriority,
		GetDevicePriorityDto,
		GetDevicePriorityResultDto>
	{
		public GetDevicePriorityFormatter()
			: base(ClientMessageId.DEVICE_PRIORITY_GET, ClientMessageId.DEVICE_PRIORITY_GET_COMPLETED)
		{
		}

		protected override GetDevicePriorityDto CreateDataObjectFromRequest(GetDevicePriority request)
		{
			// Only the device id is sent, flattened to a ulong.
			return new GetDevicePriorityDto(request.DeviceId.ToULong());
		}

		protected override DevicePriority CreateResponseFromDataObject(GetDevicePriorityResultDto dto)
		{
			// A reply without a Priority object yields null, so callers must check the result
			// before using it.
			if (dto.Priority == null) return null;

			// The device id comes from the reply's priority record through an explicit cast to
			// DeviceId, and Value is copied as is.
			return new DevicePriority((DeviceId) dto.Priority.DeviceId, dto.Priority.Value);
		}
	}
}
