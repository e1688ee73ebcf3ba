/*
 * Builds the API GpioSetFailed event from its DTO, aliased DtoGpioSetFailed, for the
 * DEVICE_GPIO_SET_FAILED message; System.Linq supplies the Select used to convert the pin list.
 */
using Belretor.RENTEVAN.Protocol.Client.Protocol;
using System.Linq;
using Belretor.RENTEVAN.API.Client.Sensors.Gpio;
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Core.Subscriptions;
using Belretor.RENTEVAN.Common.Utils;
using Belretor.RENTEVAN.Protocol.Client.Dto;
using static Belretor.RENTEVAN.Protocol.Client.Dto.ClientDeviceGpioDtos;
using GpioSetFailed = Belretor.RENTEVAN.API.Client.Sensors.Gpio.GpioSetFailed;
using DtoGpioSetFailed = Belretor.RENTEVAN.Protocol.Client.Dto.ClientDeviceGpioDtos.GpioSetFailed;

namespace Belretor.RENTEVAN.API.Client.Internal.Subscriptions.Formatters
{
    internal class GpioSetFailedFormatter : SubscriptionFormatter<GpioSetFailed, DtoGpioSetFailed>
    {
        public GpioSetFailedFormatter() 
            : base(ClientMessageId.DEVICE_GPIO_SET_FAILED, (ushort) SubscriptionEventType.DeviceGpioSetFailed)
        {
        }

        /// <summary>
        /// Each pin entry is cast to GpioPinConfig and collected into a new array, and a null Pins
        /// collection would make Select throw ArgumentNullException. Reason is cast to the nested
        /// FailReason enum, and the last argument is null.
        /// </summary>
        protected override GpioSetFailed CreateEvent(DtoGpioSetFailed dto) =>
            new GpioSetFailed(
                (DeviceId) dto.DeviceId,
                dto.Pins.Select(p => (GpioPinConfig) p).ToArray(),
                (GpioSetFailed.FailReason) dto.Reason,
                null);
    }
}
