/*
 * Converts a completed property-write message into a WriteDevicePropertyComplete event. The base
 * constructor receives the message id and the event type cast to ushort.
 */
using Belretor.RENTEVAN.Protocol.Client.Protocol;
using Belretor.RENTEVAN.API.Client.Devices.DeviceProperty;
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Core.Subscriptions;
using Belretor.RENTEVAN.Common.Identifiers;
using WriteDevicePropertyCompleteDto = Belretor.RENTEVAN.Protocol.Client.Dto.ClientDevicePropertyDtos.WriteDevicePropertyComplete;

namespace Belretor.RENTEVAN.API.Client.Internal.Subscriptions.Formatters.DeviceProperty
{
	internal class
		WriteDevicePropertyCompleteFormatter : SubscriptionFormatter<WriteDevicePropertyComplete,
		WriteDevicePropertyCompleteDto>
	{
		public WriteDevicePropertyCompleteFormatter()
			: base(ClientMessageId.DEVICE_PROPERTY_WRITE_COMPLETE, (ushort)SubscriptionEventType.DevicePropertyWriteComplete)
		{
		}

		protected override WriteDevicePropertyComplete CreateEvent(WriteDevicePropertyCompleteDto dto)
		{
			// Only the device id and the property identifier are carried. Unlike the read-complete
			// and change events, no value is copied.
			return new WriteDevicePropertyComplete((DeviceId) dto.DeviceId, new Identifier(dto.Property));
		}
	}
}
