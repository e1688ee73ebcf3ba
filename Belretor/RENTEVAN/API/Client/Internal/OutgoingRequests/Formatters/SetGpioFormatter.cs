/*
 * Sends a GPIO update for one device under DEVICE_GPIO_SET. It turns the SetGpioResult reply,
 * which echoes the device id, into a SetGpioResponse with status and error.
 */
using Belretor.RENTEVAN.Protocol.Client.Protocol;
using System.Linq;
using Belretor.RENTEVAN.API.Client.Sensors.Gpio;
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Core.OutgoingRequests;
using SDto = Belretor.RENTEVAN.Protocol.Client.Dto.ClientDeviceGpioDtos;

namespace Belretor.RENTEVAN.API.Client.Internal.OutgoingRequests.Formatters
{
    internal class SetGpioFormatter : OutgoingRequestFormatter<SetGpioRequest, SetGpioResponse, SDto.SetGpio, SDto.SetGpioResult>
    {
        public SetGpioFormatter() : base(ClientMessageId.DEVICE_GPIO_SET, ClientMessageId.DEVICE_GPIO_SET_COMPLETED)
        { }

        /// <summary>
        /// Each pin is cast to a byte, keeping its order. An empty pin list yields an empty array,
        /// and a null list makes Select throw ArgumentNullException.
        /// </summary>
        protected override SDto.SetGpio CreateDataObjectFromRequest(SetGpioRequest request) => new SDto.SetGpio(
            (ulong) request.DeviceId,
            request.Pins.Select(p => (byte) p).ToArray());

        protected override SetGpioResponse CreateResponseFromDataObject(SDto.SetGpioResult dto) => new SetGpioResponse(
            (DeviceId) dto.DeviceId,
            (SetGpioResponse.RequestStatus) dto.Status,
            dto.Error);
    }
}
