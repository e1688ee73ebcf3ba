/*
 * Maps a RemoveZone request, which carries only the zone id, to the RemoveZone message sent under
 * ZONE_REMOVE, and maps the generic RequestCompleted reply to a RemoveZoneResult.
 */
using Belretor.RENTEVAN.Protocol.Client.Protocol;
using Belretor.RENTEVAN.API.Client.Zones;
using Belretor.RENTEVAN.API.Core.OutgoingRequests;

using Response = Belretor.RENTEVAN.API.Client.Zones.RemoveZoneResult;
using Request = Belretor.RENTEVAN.API.Client.Zones.RemoveZone;
using RequestDto = Belretor.RENTEVAN.Protocol.Client.Dto.ClientZoneDtos.RemoveZone;
using ResultDtoReceived = Belretor.RENTEVAN.Protocol.Core.Dto.CommonDtos.RequestCompleted;

namespace Belretor.RENTEVAN.API.Client.Internal.OutgoingRequests.Formatters
{
    internal class RemoveZoneFormatter : OutgoingRequestFormatter<Request, Response, RequestDto, ResultDtoReceived>
    {
        public RemoveZoneFormatter() : base(
            ClientMessageId.ZONE_REMOVE,
            ClientMessageId.ZONE_REMOVE_COMPLETED)
        { }

        protected override RequestDto CreateDataObjectFromRequest(Request request) => 
            new RequestDto(request.Id);

        /// <summary>
        /// Only status and error come back. The status is cast straight to
        /// RemoveZoneResult.RequestStatus with no range check, and the error is copied as received.
        /// </summary>
        protected override Response CreateResponseFromDataObject(ResultDtoReceived dto) 
            => new Response((Response.RequestStatus) dto.Status, dto.Error);
    }
}
