/*
 * Turns a temperature sensor DTO into a TemperatureReadingUpdated event. The constructor gives the
 * base formatter the protocol message id and the subscription event number for temperature
 * readings.
 */
using Belretor.RENTEVAN.Protocol.Client.Protocol;
using Belretor.RENTEVAN.API.Core.Subscriptions;
using Belretor.RENTEVAN.Protocol.Client.Dto;


namespace Belretor.RENTEVAN.API.Client.Internal.Subscriptions.Formatters
{
    using Belretor.RENTEVAN.API.Client.Sensors.Temperature;
    using Belretor.RENTEVAN.API.Common;

    using ClientSensorDtos = Belretor.RENTEVAN.Protocol.Client.Dto.ClientSensorDtos;

    internal class TemperatureReadingUpdatedFormatter : SubscriptionFormatter<TemperatureReadingUpdated, ClientSensorDtos.TemperatureUpdated>
    {
        public TemperatureReadingUpdatedFormatter()
            : base(ClientMessageId.DEVICE_TEMPERATURE_READING_UPDATED, (ushort)SubscriptionEventType.DeviceTemperatureReadingUpdated)
        {
        }

        protected override TemperatureReadingUpdated CreateEvent(ClientSensorDtos.TemperatureUpdated dto)
        {
            // The temperature is forwarded as the DTO carries it, with no unit conversion or range
            // check. Only the device id is wrapped in a DeviceId.
            return new TemperatureReadingUpdated(new DeviceId(dto.DeviceId), dto.Temperature);
        }
    }
}
