/*
 * Maps the GPIO level DTO to the API GpioLevelUpdated event for DEVICE_GPIO_LEVEL_UPDATED; the
 * aliases make GpioLevel and GpioLevelUpdated mean the API types, so the DTO is written with its
 * full name.
 */
using Belretor.RENTEVAN.Protocol.Client.Protocol;
using Belretor.RENTEVAN.API.Client.Sensors.Gpio;
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Core.Subscriptions;
using Belretor.RENTEVAN.Common.Utils;
using Belretor.RENTEVAN.Protocol.Client.Dto;
using static Belretor.RENTEVAN.Protocol.Client.Dto.ClientDeviceGpioDtos;
using Belretor.RENTEVAN.Protocol.Core.Dto;
using GpioLevel = Belretor.RENTEVAN.API.Client.Sensors.Gpio.GpioLevel;
using GpioLevelUpdated = Belretor.RENTEVAN.API.Client.Sensors.Gpio.GpioLevelUpdated;

namespace Belretor.RENTEVAN.API.Client.Internal.Subscriptions.Formatters
{
    internal class GpioLevelUpdatedFormatter :
        SubscriptionFormatter<GpioLevelUpdated, Protocol.Client.Dto.ClientDeviceGpioDtos.GpioLevelUpdated>
    {
        public GpioLevelUpdatedFormatter() 
            : base(ClientMessageId.DEVICE_GPIO_LEVEL_UPDATED, (ushort)SubscriptionEventType.DeviceGpioLevelUpdated)
        {
        }

        /// <summary>
        /// NewValue and OldValue are cast without a check to GpioLevel, in that order, so a swap in
        /// the constructor would compile unnoticed; LastUpdate is converted with FromDto.
        /// </summary>
        protected override GpioLevelUpdated CreateEvent(Protocol.Client.Dto.ClientDeviceGpioDtos.GpioLevelUpdated dto) =>
            new GpioLevelUpdated(
                (DeviceId) dto.DeviceId, 
                dto.PinNumber,
                (GpioLevel) dto.NewValue,
                (GpioLevel) dto.OldValue,
                dto.LastUpdate.FromDto());
    }
}
