/*
 * Converts a failed property-write message into a WriteDevicePropertyFailed event, and registers
 * the message id and the ushort event type with the base class.
 */
using Belretor.RENTEVAN.Protocol.Client.Protocol;
using Belretor.RENTEVAN.API.Client.Devices.DeviceProperty;
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Core.Subscriptions;
using Belretor.RENTEVAN.Common.Identifiers;
using WriteDevicePropertyFailedDto = Belretor.RENTEVAN.Protocol.Client.Dto.ClientDevicePropertyDtos.WriteDevicePropertyFailed;

namespace Belretor.RENTEVAN.API.Client.Internal.Subscriptions.Formatters.DeviceProperty
{
	internal class
		WriteDevicePropertyFailedFormatter : SubscriptionFormatter<WriteDevicePropertyFailed,
		WriteDevicePropertyFailedDto>
	{
		public WriteDevicePropertyFailedFormatter()
			: base(ClientMessageId.DEVICE_PROPERTY_WRITE_FAILED, (ushort)SubscriptionEventType.DevicePropertyWriteFailed)
		{
		}

		protected override WriteDevicePropertyFailed CreateEvent(WriteDevicePropertyFailedDto dto)
		{
			// As with failed reads, Reason is a plain cast to FailReason that keeps any numeric
			// value. DeviceResultCode is copied as is, next to the cast device id and the wrapped
			// property.
			return new WriteDevicePropertyFailed((DeviceId) dto.DeviceId, new Identifier(dto.Property),
				(WriteDevicePropertyFailed.FailReason) dto.Reason, dto.DeviceResultCode);
		}
	}
}
