/*
 * Converts the hall-effect status DTO, aliased DtoHallEffectStatusUpdated, into the API
 * HallEffectStatusUpdated event for DEVICE_HALL_EFFECT_STATUS_UPDATED.
 */
using Belretor.RENTEVAN.Protocol.Client.Protocol;
using Belretor.RENTEVAN.API.Client.Sensors.HallEffect;
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Core.Subscriptions;
using Belretor.RENTEVAN.Common.Utils;
using Belretor.RENTEVAN.Protocol.Client.Dto;
using static Belretor.RENTEVAN.Protocol.Client.Dto.ClientSensorDtos;
using HallEffectStatusUpdated = Belretor.RENTEVAN.API.Client.Sensors.HallEffect.HallEffectStatusUpdated;
using DtoHallEffectStatusUpdated = Belretor.RENTEVAN.Protocol.Client.Dto.ClientSensorDtos.HallEffectStatusUpdated;

namespace Belretor.RENTEVAN.API.Client.Internal.Subscriptions.Formatters
{
    internal class HallEffectStatusUpdatedFormatter : 
        SubscriptionFormatter<HallEffectStatusUpdated, DtoHallEffectStatusUpdated>
    {
        public HallEffectStatusUpdatedFormatter() 
            : base(ClientMessageId.DEVICE_HALL_EFFECT_STATUS_UPDATED, (ushort)SubscriptionEventType.DeviceHallEffectStatusUpdated)
        {
        }

        /// <summary>
        /// Magnet state, interrupt count and LastChanged all pass through as received. Unlike the
        /// GNSS and GPIO formatters, the time field here is not run through FromDto, so it must
        /// already match, or implicitly convert to, the type the event constructor takes.
        /// </summary>
        protected override HallEffectStatusUpdated CreateEvent(DtoHallEffectStatusUpdated dto) =>
            new HallEffectStatusUpdated(
                (DeviceId) dto.DeviceId, 
                dto.MagnetSensed, 
                dto.InterruptCount, 
                dto.LastChanged);
    }
}
