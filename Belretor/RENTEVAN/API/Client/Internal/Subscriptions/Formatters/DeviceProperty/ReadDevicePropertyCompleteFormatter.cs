/*
 * Turns the message reporting that a property read finished into a ReadDevicePropertyComplete
 * event. It registers the message id and the ushort-cast event type with the base class, and
 * CreateEvent maps the fields.
 */
using Belretor.RENTEVAN.Protocol.Client.Protocol;
using Belretor.RENTEVAN.API.Client.Devices.DeviceProperty;
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Core.Subscriptions;
using Belretor.RENTEVAN.Common.Identifiers;
using ReadDevicePropertyCompleteDto = Belretor.RENTEVAN.Protocol.Client.Dto.ClientDevicePropertyDtos.ReadDevicePropertyComplete;

namespace Belretor.RENTEVAN.API.Client.Internal.Subscriptions.Formatters.DeviceProperty
{
	internal class ReadDevicePropertyCompleteFormatter : SubscriptionFormatter<ReadDevicePropertyComplete, ReadDevicePropertyCompleteDto>
	{
		public ReadDevicePropertyCompleteFormatter()
			: base(ClientMessageId.DEVICE_PROPERTY_READ_COMPLETE, (ushort)SubscriptionEventType.DevicePropertyReadComplete)
		{
		}

		protected override ReadDevicePropertyComplete CreateEvent(ReadDevicePropertyCompleteDto dto)
		{
			// The value that was read passes through unchanged. Alongside it, the device id is
			// cast to DeviceId and the property field is wrapped in a new Identifier.
			return new ReadDevicePropertyComplete((DeviceId) dto.DeviceId, new Identifier(dto.Property), dto.Value);
		}
	}
}
