/*
 * Maps the GpioSet DTO, aliased DtoGpioSet, to the API GpioSet event for DEVICE_GPIO_SET_SUCCEED,
 * and converts the pin list with LINQ.
 */
using Belretor.RENTEVAN.Protocol.Client.Protocol;
using System.Linq;
using Belretor.RENTEVAN.API.Client.Sensors.Gpio;
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Core.Subscriptions;
using Belretor.RENTEVAN.Common.Utils;
using Belretor.RENTEVAN.Protocol.Client.Dto;
using static Belretor.RENTEVAN.Protocol.Client.Dto.ClientDeviceGpioDtos;
using GpioSet = Belretor.RENTEVAN.API.Client.Sensors.Gpio.GpioSet;
using DtoGpioSet = Belretor.RENTEVAN.Protocol.Client.Dto.ClientDeviceGpioDtos.GpioSet;
namespace Belretor.RENTEVAN.API.Client.Internal.Subscriptions.Formatters
{
    internal class GpioSetFormatter : SubscriptionFormatter<GpioSet, DtoGpioSet>
    {
        public GpioSetFormatter() 
            : base(ClientMessageId.DEVICE_GPIO_SET_SUCCEED, (ushort) SubscriptionEventType.DeviceGpioSet)
        {
        }

        /// <summary>
        /// Pins are cast one by one to GpioPinConfig and gathered with ToArray, so an empty list
        /// yields an empty array and a null one throws in Select; the final argument is null.
        /// </summary>
        protected override GpioSet CreateEvent(DtoGpioSet dto) =>
            new GpioSet(
                (DeviceId) dto.DeviceId,
                dto.Pins.Select(p => (GpioPinConfig) p).ToArray(),
                null);
    }
}
