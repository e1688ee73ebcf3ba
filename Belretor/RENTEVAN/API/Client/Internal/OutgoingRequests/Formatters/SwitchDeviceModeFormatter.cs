/*
 * Maps a SwitchDeviceMode request to the device SwitchDeviceMode message sent under
 * DEVICE_MODE_SWITCH, and maps the RequestCompleted reply to a SwitchDeviceModeResult.
 */
using Belretor.RENTEVAN.Protocol.Client.Protocol;
using Belretor.RENTEVAN.API.Client.Devices.DeviceMode;
using Belretor.RENTEVAN.API.Core.OutgoingRequests;

using Response = Belretor.RENTEVAN.API.Client.Devices.DeviceMode.SwitchDeviceModeResult;
using Request = Belretor.RENTEVAN.API.Client.Devices.DeviceMode.SwitchDeviceMode;
using RequestDto = Belretor.RENTEVAN.Protocol.Client.Dto.ClientDeviceDtos.SwitchDeviceMode;
using ResultDtoReceived = Belretor.RENTEVAN.Protocol.Core.Dto.CommonDtos.RequestCompleted;

namespace Belretor.RENTEVAN.API.Client.Internal.OutgoingRequests.Formatters
{
    internal class SwitchDeviceModeFormatter : OutgoingRequestFormatter<Request, Response, RequestDto, ResultDtoReceived>
    {
        public SwitchDeviceModeFormatter() : base(
            ClientMessageId.DEVICE_MODE_SWITCH,
            ClientMessageId.DEVICE_MODE_SWITCH_COMPLETED)
        { }

        /// <summary>
        /// The device id goes through ToULong, and the mode is sent as its numeric value after an
        /// explicit byte cast.
        /// </summary>
        protected override RequestDto CreateDataObjectFromRequest(Request request) =>
            new RequestDto(
                request.DeviceId.ToULong(), 
                (byte) request.DeviceMode);

        /// <summary>
        /// The reply holds only status and error. The status is cast directly, with no check
        /// against the defined values.
        /// </summary>
        protected override Response CreateResponseFromDataObject(ResultDtoReceived dto)
            => new Response((Response.RequestStatus) dto.Status, dto.Error);
    }
}
