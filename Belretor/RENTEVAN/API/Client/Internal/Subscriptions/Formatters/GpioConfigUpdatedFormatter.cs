/*
 * Converts the GPIO config DTO into the API GpioConfigUpdated event for
 * DEVICE_GPIO_CONFIG_UPDATED; the alias gives the short name to the API type, so the DTO is named
 * in full.
 */
using Belretor.RENTEVAN.Protocol.Client.Protocol;
using Belretor.RENTEVAN.API.Client.Sensors.Gpio;
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Core.Subscriptions;
using Belretor.RENTEVAN.Common.Utils;
using Belretor.RENTEVAN.Protocol.Client.Dto;
using static Belretor.RENTEVAN.Protocol.Client.Dto.ClientDeviceGpioDtos;
using Belretor.RENTEVAN.Protocol.Core.Dto;
using GpioConfigUpdated = Belretor.RENTEVAN.API.Client.Sensors.Gpio.GpioConfigUpdated;

namespace Belretor.RENTEVAN.API.Client.Internal.Subscriptions.Formatters
{
    internal class GpioConfigUpdatedFormatter :
        SubscriptionFormatter<GpioConfigUpdated, Protocol.Client.Dto.ClientDeviceGpioDtos.GpioConfigUpdated>
    {
        public GpioConfigUpdatedFormatter() 
            : base(ClientMessageId.DEVICE_GPIO_CONFIG_UPDATED, (ushort)SubscriptionEventType.DeviceGpioConfigUpdated)
        {
        }

        /// <summary>
        /// New and old pin settings are both cast without a check to GpioPinConfig, new value first
        /// and then old; LastUpdate goes through FromDto, and the pin number passes through as
        /// received.
        /// </summary>
        protected override GpioConfigUpdated CreateEvent(Protocol.Client.Dto.ClientDeviceGpioDtos.GpioConfigUpdated dto) =>
            new GpioConfigUpdated(
                (DeviceId) dto.DeviceId,
                dto.PinNumber,
                (GpioPinConfig) dto.NewValue,
                (GpioPinConfig) dto.OldValue,
                dto.LastUpdate.FromDto());
    }
}
