/*
 * Maps a SwitchLightOff request to the SwitchOff message sent under DEVICE_LIGHT_SWITCH_OFF, and
 * maps the reply to a LightSwitchResult. The expected completion id,
 * DEVICE_LIGHT_SWITCH_COMPLETED, is the same one the switch-on formatter uses.
 */
using Belretor.RENTEVAN.Protocol.Client.Protocol;
using Belretor.RENTEVAN.API.Client.Devices.Lights;
using Belretor.RENTEVAN.API.Core.OutgoingRequests;

using Response = Belretor.RENTEVAN.API.Client.Devices.Lights.LightSwitchResult;
using Request = Belretor.RENTEVAN.API.Client.Devices.Lights.SwitchLightOff;
using RequestDto = Belretor.RENTEVAN.Protocol.Client.Dto.ClientDeviceLightDtos.SwitchOff;
using ResultDtoReceived = Belretor.RENTEVAN.Protocol.Core.Dto.CommonDtos.RequestCompleted;

namespace Belretor.RENTEVAN.API.Client.Internal.OutgoingRequests.Formatters
{
    internal class SwitchLightOffFormatter : OutgoingRequestFormatter<Request, Response, RequestDto, ResultDtoReceived>
    {
        public SwitchLightOffFormatter() : base(
            ClientMessageId.DEVICE_LIGHT_SWITCH_OFF,
            ClientMessageId.DEVICE_LIGHT_SWITCH_COMPLETED)
        { }

        /// <summary>
        /// Only the device id and light id are sent; switching off takes no duration.
        /// </summary>
        protected override RequestDto CreateDataObjectFromRequest(Request request) =>
            new RequestDto(
                request.DeviceId.ToULong(),
                request.LightId);

        /// <summary>
        /// The status is a direct enum cast, and the error is copied.
        /// </summary>
        protected override Response CreateResponseFromDataObject(ResultDtoReceived dto)
            => new Response((Response.RequestStatus) dto.Status, dto.Error);
    }
}
