/*
 * Sends a zone rename as a RenameZone message carrying the zone id and the new name under
 * ZONE_RENAME, and maps the RequestCompleted reply to a RenameZoneResult.
 */
using Belretor.RENTEVAN.Protocol.Client.Protocol;
using Belretor.RENTEVAN.API.Client.Zones;
using Belretor.RENTEVAN.API.Core.OutgoingRequests;

using Response = Belretor.RENTEVAN.API.Client.Zones.RenameZoneResult;
using Request = Belretor.RENTEVAN.API.Client.Zones.RenameZone;
using RequestDto = Belretor.RENTEVAN.Protocol.Client.Dto.ClientZoneDtos.RenameZone;
using ResultDtoReceived = Belretor.RENTEVAN.Protocol.Core.Dto.CommonDtos.RequestCompleted;

namespace Belretor.RENTEVAN.API.Client.Internal.OutgoingRequests.Formatters
{
    internal class RenameZoneFormatter : OutgoingRequestFormatter<Request, Response, RequestDto, ResultDtoReceived>
    {
        public RenameZoneFormatter() : base(
            ClientMessageId.ZONE_RENAME,
            ClientMessageId.ZONE_RENAME_COMPLETED)
        { }

        /// <summary>
        /// The name is handed over unchanged; nothing here checks it for null or length.
        /// </summary>
        protected override RequestDto CreateDataObjectFromRequest(Request request) => 
            new RequestDto(request.Id, request.Name);

        /// <summary>
        /// The status is a direct enum cast and the error text is passed through.
        /// </summary>
        protected override Response CreateResponseFromDataObject(ResultDtoReceived dto) 
            => new Response((Response.RequestStatus) dto.Status, dto.Error);
    }
}
