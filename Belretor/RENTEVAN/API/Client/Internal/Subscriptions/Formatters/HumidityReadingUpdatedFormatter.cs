/*
 * Maps the HumidityUpdated sensor DTO to a HumidityReadingUpdated event for
 * DEVICE_HUMIDITY_READING_UPDATED, and gives the matching event type code to the base formatter.
 */
using Belretor.RENTEVAN.Protocol.Client.Protocol;
using Belretor.RENTEVAN.API.Client.Sensors.Humidity;
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Core.Subscriptions;
using Belretor.RENTEVAN.Common.Utils;
using Belretor.RENTEVAN.Protocol.Client.Dto;
using static Belretor.RENTEVAN.Protocol.Client.Dto.ClientSensorDtos;
namespace Belretor.RENTEVAN.API.Client.Internal.Subscriptions.Formatters
{
    internal class  HumidityReadingUpdatedFormatter :
        SubscriptionFormatter<HumidityReadingUpdated, HumidityUpdated>
    {
        public  HumidityReadingUpdatedFormatter() 
            : base(ClientMessageId.DEVICE_HUMIDITY_READING_UPDATED, (ushort)SubscriptionEventType.DeviceHumidityReadingUpdated)
        {
        }

        /// <summary>
        /// The humidity value passes through unchanged, and the device id is explicitly converted
        /// to DeviceId.
        /// </summary>
        protected override  HumidityReadingUpdated CreateEvent(HumidityUpdated dto) =>
            new  HumidityReadingUpdated((DeviceId) dto.DeviceId, dto.Humidity);
    }
}
