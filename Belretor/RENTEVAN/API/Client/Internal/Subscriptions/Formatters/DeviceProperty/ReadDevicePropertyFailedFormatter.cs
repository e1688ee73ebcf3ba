/*
 * Converts a failed property-read message into a ReadDevicePropertyFailed event, with the message
 * id and the ushort event type handed to the base constructor.
 */
using Belretor.RENTEVAN.Protocol.Client.Protocol;
using Belretor.RENTEVAN.API.Client.Devices.DeviceProperty;
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Core.Subscriptions;
using Belretor.RENTEVAN.Common.Identifiers;
using ReadDevicePropertyFailedDto = Belretor.RENTEVAN.Protocol.Client.Dto.ClientDevicePropertyDtos.ReadDevicePropertyFailed;

namespace Belretor.RENTEVAN.API.Client.Internal.Subscriptions.Formatters.DeviceProperty
{
	internal class ReadDevicePropertyFailedFormatter : SubscriptionFormatter<ReadDevicePropertyFailed, ReadDevicePropertyFailedDto>
	{
		public ReadDevicePropertyFailedFormatter()
			: base(ClientMessageId.DEVICE_PROPERTY_READ_FAILED, (ushort)SubscriptionEventType.DevicePropertyReadFailed)
		{
		}

		protected override ReadDevicePropertyFailed CreateEvent(ReadDevicePropertyFailedDto dto)
		{
			// Two failure codes are carried. Reason becomes a FailReason by plain cast, so unknown
			// values pass through unchecked, and DeviceResultCode is copied raw beside it.
			return new ReadDevicePropertyFailed((DeviceId) dto.DeviceId, new Identifier(dto.Property),
				(ReadDevicePropertyFailed.FailReason) dto.Reason, dto.DeviceResultCode);
		}
	}
}
