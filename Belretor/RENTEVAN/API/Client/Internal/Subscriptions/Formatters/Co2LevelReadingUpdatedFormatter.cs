/*
 * Maps the Co2LevelUpdated sensor DTO to a Co2LevelReadingUpdated event for
 * DEVICE_CO2_LEVEL_READING_UPDATED, and registers the matching event type code with the base
 * formatter.
 */
using Belretor.RENTEVAN.Protocol.Client.Protocol;
using Belretor.RENTEVAN.API.Client.Sensors.Co2Level;
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Core.Subscriptions;
using Belretor.RENTEVAN.Common.Utils;
using Belretor.RENTEVAN.Protocol.Client.Dto;
using static Belretor.RENTEVAN.Protocol.Client.Dto.ClientSensorDtos;
namespace Belretor.RENTEVAN.API.Client.Internal.Subscriptions.Formatters
{
    internal class  Co2LevelReadingUpdatedFormatter :
        SubscriptionFormatter<Co2LevelReadingUpdated, Co2LevelUpdated>
    {
        public  Co2LevelReadingUpdatedFormatter() 
            : base(ClientMessageId.DEVICE_CO2_LEVEL_READING_UPDATED, (ushort)SubscriptionEventType.DeviceCo2LevelReadingUpdated)
        {
        }

        /// <summary>
        /// The id here goes through an explicit conversion to DeviceId instead of new DeviceId, and
        /// the CO2 level is passed on as received.
        /// </summary>
        protected override  Co2LevelReadingUpdated CreateEvent(Co2LevelUpdated dto) =>
            new  Co2LevelReadingUpdated((DeviceId) dto.DeviceId, dto.Co2Level);
    }
}
