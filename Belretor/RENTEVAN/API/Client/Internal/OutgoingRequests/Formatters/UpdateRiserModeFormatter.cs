/*
 * Maps an UpdateRiserMode request to the riser-tracker UpdateRiserMode message sent under
 * RISER_MODE_UPDATE, and maps the RequestCompleted reply to an UpdateRiserModeResult.
 */
using Belretor.RENTEVAN.Protocol.Client.Protocol;
using Belretor.RENTEVAN.API.Client.RiserTrackers;
using Belretor.RENTEVAN.API.Core.OutgoingRequests;

using Response = Belretor.RENTEVAN.API.Client.RiserTrackers.UpdateRiserModeResult;
using Request = Belretor.RENTEVAN.API.Client.RiserTrackers.UpdateRiserMode;
using RequestDto = Belretor.RENTEVAN.Protocol.Client.Dto.ClientRiserTrackerDtos.UpdateRiserMode;
using ResultDtoReceived = Belretor.RENTEVAN.Protocol.Core.Dto.CommonDtos.RequestCompleted;

namespace Belretor.RENTEVAN.API.Client.Internal.OutgoingRequests.Formatters
{
    internal class UpdateRiserModeFormatter : OutgoingRequestFormatter<Request, Response, RequestDto, ResultDtoReceived>
    {
        public UpdateRiserModeFormatter() : base(
            ClientMessageId.RISER_MODE_UPDATE,
            ClientMessageId.RISER_MODE_UPDATE_COMPLETED)
        { }

        /// <summary>
        /// The device id goes through ToULong, and the riser mode is sent as its value after an
        /// explicit byte cast.
        /// </summary>
        protected override RequestDto CreateDataObjectFromRequest(Request request) =>
            new RequestDto(
                request.DeviceId.ToULong(), 
                (byte) request.RiserMode);

        /// <summary>
        /// The status is cast straight to the result enum, and the error is copied unchanged.
        /// </summary>
        protected override Response CreateResponseFromDataObject(ResultDtoReceived dto)
            => new Response((Response.RequestStatus) dto.Status, dto.Error);
    }
}
