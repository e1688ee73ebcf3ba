/*
 * Turns a pressure sensor DTO into a PressureReadingUpdated event. The constructor passes the base
 * the protocol message id and the subscription event number for this kind of reading.
 */
using Belretor.RENTEVAN.Protocol.Client.Protocol;
using Belretor.RENTEVAN.API.Core.Subscriptions;
using Belretor.RENTEVAN.Protocol.Client.Dto;


namespace Belretor.RENTEVAN.API.Client.Internal.Subscriptions.Formatters
{
    using Belretor.RENTEVAN.API.Client.Sensors.Pressure;
    using Belretor.RENTEVAN.API.Common;

    using ClientSensorDtos = Belretor.RENTEVAN.Protocol.Client.Dto.ClientSensorDtos;

    internal class PressureReadingUpdatedFormatter : SubscriptionFormatter<PressureReadingUpdated, ClientSensorDtos.PressureUpdated>
    {
        public PressureReadingUpdatedFormatter()
            : base(ClientMessageId.DEVICE_PRESSURE_READING_UPDATED, (ushort)SubscriptionEventType.DevicePressureReadingUpdated)
        {
        }

        protected override PressureReadingUpdated CreateEvent(ClientSensorDtos.PressureUpdated dto)
        {
            // The pressure value is forwarded unchanged, and the device id is wrapped in a
            // DeviceId.
            return new PressureReadingUpdated(new DeviceId(dto.DeviceId), dto.Pressure);
        }
    }
}
