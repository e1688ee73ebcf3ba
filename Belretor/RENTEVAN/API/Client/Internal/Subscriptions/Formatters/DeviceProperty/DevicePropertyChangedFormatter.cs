/*
 * Turns a device-property-changed message into a DevicePropertyChanged event. The base constructor
 * receives the message id and the event type cast to ushort, and CreateEvent does the conversion
 * for each message.
 */
using Belretor.RENTEVAN.Protocol.Client.Protocol;
using Belretor.RENTEVAN.API.Client.Devices.DeviceProperty;
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Core.Subscriptions;
using Belretor.RENTEVAN.Common.Identifiers;
using DevicePropertyChangedDto = Belretor.RENTEVAN.Protocol.Client.Dto.ClientDevicePropertyDtos.DevicePropertyChanged;

namespace Belretor.RENTEVAN.API.Client.Internal.Subscriptions.Formatters.DeviceProperty
{
	internal class DevicePropertyChangedFormatter : SubscriptionFormatter<DevicePropertyChanged, DevicePropertyChangedDto>
	{
		public DevicePropertyChangedFormatter()
			: base(ClientMessageId.DEVICE_PROPERTY_CHANGED, (ushort)SubscriptionEventType.DevicePropertyChanged)
		{
		}

		protected override DevicePropertyChanged CreateEvent(DevicePropertyChangedDto dto)
		{
			// The raw device id is cast to DeviceId, the property field is wrapped in a new
			// Identifier, and Value is copied unchanged.
			return new DevicePropertyChanged((DeviceId) dto.DeviceId, new Identifier(dto.Property), dto.Value);
		}
	}
}
