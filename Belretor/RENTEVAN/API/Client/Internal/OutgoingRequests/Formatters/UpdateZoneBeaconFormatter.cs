/*
 * Maps an UpdateZoneBeacon request to the zone UpdateBeacon message sent under ZONE_BEACON_UPDATE,
 * and maps the RequestCompleted reply to an UpdateZoneBeaconResult.
 */
using Belretor.RENTEVAN.Protocol.Client.Protocol;
using Belretor.RENTEVAN.API.Client.Zones;
using Belretor.RENTEVAN.API.Core.OutgoingRequests;
using Belretor.RENTEVAN.Common.Utils;

using Response = Belretor.RENTEVAN.API.Client.Zones.UpdateZoneBeaconResult;
using Request = Belretor.RENTEVAN.API.Client.Zones.UpdateZoneBeacon;
using RequestDto = Belretor.RENTEVAN.Protocol.Client.Dto.ClientZoneDtos.UpdateBeacon;
using ResultDtoReceived = Belretor.RENTEVAN.Protocol.Core.Dto.CommonDtos.RequestCompleted;

namespace Belretor.RENTEVAN.API.Client.Internal.OutgoingRequests.Formatters
{
    internal class UpdateZoneBeaconFormatter : OutgoingRequestFormatter<Request, Response, RequestDto, ResultDtoReceived>
    {
        public UpdateZoneBeaconFormatter() : base(
            ClientMessageId.ZONE_BEACON_UPDATE,
            ClientMessageId.ZONE_BEACON_UPDATE_COMPLETED)
        { }

        /// <summary>
        /// The argument order is zone id, then beacon id converted by ToULong, then beacon radius.
        /// The radius is forwarded without a range check.
        /// </summary>
        protected override RequestDto CreateDataObjectFromRequest(Request request) =>
            new RequestDto(request.ZoneId, request.BeaconId.ToULong(), request.BeaconRadius);

        /// <summary>
        /// The status is a plain enum cast, so undefined values are kept, and the error passes
        /// through.
        /// </summary>
        protected override Response CreateResponseFromDataObject(ResultDtoReceived dto)
            => new Response((Response.RequestStatus) dto.Status, dto.Error);
    }
}
