/*
 * Maps a SwitchLightOn request to the SwitchOn message sent under DEVICE_LIGHT_SWITCH_ON. It maps
 * the RequestCompleted reply to the same LightSwitchResult type the switch-off formatter returns,
 * and expects the shared DEVICE_LIGHT_SWITCH_COMPLETED id.
 */
using Belretor.RENTEVAN.Protocol.Client.Protocol;
using Belretor.RENTEVAN.API.Client.Devices.Lights;
using Belretor.RENTEVAN.API.Core.OutgoingRequests;

using Response = Belretor.RENTEVAN.API.Client.Devices.Lights.LightSwitchResult;
using Request = Belretor.RENTEVAN.API.Client.Devices.Lights.SwitchLightOn;
using RequestDto = Belretor.RENTEVAN.Protocol.Client.Dto.ClientDeviceLightDtos.SwitchOn;
using ResultDtoReceived = Belretor.RENTEVAN.Protocol.Core.Dto.CommonDtos.RequestCompleted;

namespace Belretor.RENTEVAN.API.Client.Internal.OutgoingRequests.Formatters
{
    internal class SwitchLightOnFormatter : OutgoingRequestFormatter<Request, Response, RequestDto, ResultDtoReceived>
    {
        public SwitchLightOnFormatter() : base(
            ClientMessageId.DEVICE_LIGHT_SWITCH_ON,
            ClientMessageId.DEVICE_LIGHT_SWITCH_COMPLETED)
        { }

        /// <summary>
        /// Device id, light id and duration are passed in that order. The duration is forwarded
        /// unchanged, with no unit conversion or range check here.
        /// </summary>
        protected override RequestDto CreateDataObjectFromRequest(Request request) =>
            new RequestDto(
                request.DeviceId.ToULong(),
                request.LightId,
                request.Duration);

        /// <summary>
        /// The status is cast straight to the result enum.
        /// </summary>
        protected override Response CreateResponseFromDataObject(ResultDtoReceived dto) 
            => new Response((Response.RequestStatus) dto.Status, dto.Error);
    }
}
