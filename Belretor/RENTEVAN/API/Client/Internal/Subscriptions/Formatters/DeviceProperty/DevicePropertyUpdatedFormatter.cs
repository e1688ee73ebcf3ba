using Belretor.RENTEVAN.Protocol.Client.Protocol;
using Belretor.RENTEVAN.API.Client.Devices.DeviceProperty;
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Core.Subscriptions;
using Belretor.RENTEVAN.Common.Identifiers;
using DevicePropertyUpdatedDto = Belretor.RENTEVAN.Protocol.Client.Dto.ClientDevicePropertyDtos.DevicePropertyUpdated;

namespace Belretor.RENTEVAN.API.Client.Internal.Subscriptions.Formatters.DeviceProperty
{
	internal class DevicePropertyUpdatedFormatter : SubscriptionFormatter<DevicePropertyUpdated, DevicePropertyUpdatedDto>
	{
		public DevicePropertyUpdatedFormatter()
			: base(ClientMessageId.DEVICE_PROPERTY_UPDATED, (ushort)SubscriptionEventType.DevicePropertyUpdated)
		{
		}

		protected override DevicePropertyUpdated CreateEvent(DevicePropertyUpdatedDto dto)
		{
			// The device id is cast to DeviceId, the property is wrapped in an Identifier, and
			// Value passes through, the same field mapping the changed event uses.
			return new DevicePropertyUpdated((DeviceId) dto.DeviceId, new Identifier(dto.Property), dto.Value);
		}
	}
}
