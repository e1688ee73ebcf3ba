/*
 * Converts a RemoveZoneBeacon request into the zone RemoveBeacon message sent under
 * ZONE_BEACON_REMOVE. It turns the generic RequestCompleted reply into a RemoveZoneBeaconResult.
 */
using Belretor.RENTEVAN.Protocol.Client.Protocol;
using Belretor.RENTEVAN.API.Client.Zones;
using Belretor.RENTEVAN.API.Core.OutgoingRequests;
using Belretor.RENTEVAN.Common.Utils;

using Response = Belretor.RENTEVAN.API.Client.Zones.RemoveZoneBeaconResult;
using Request = Belretor.RENTEVAN.API.Client.Zones.RemoveZoneBeacon;
using RequestDto = Belretor.RENTEVAN.Protocol.Client.Dto.ClientZoneDtos.RemoveBeacon;
using ResultDtoReceived = Belretor.RENTEVAN.Protocol.Core.Dto.CommonDtos.RequestCompleted;

namespace Belretor.RENTEVAN.API.Client.Internal.OutgoingRequests.Formatters
{
    internal class RemoveZoneBeaconFormatter : OutgoingRequestFormatter<Request, Response, RequestDto, ResultDtoReceived>
    {
        public RemoveZoneBeaconFormatter() : base(
            ClientMessageId.ZONE_BEACON_REMOVE,
            ClientMessageId.ZONE_BEACON_REMOVE_COMPLETED)
        { }

        /// <summary>
        /// The zone id is passed as it is, while the beacon id is converted with ToULong.
        /// </summary>
        protected override RequestDto CreateDataObjectFromRequest(Request request) =>
            new RequestDto(request.ZoneId, request.BeaconId.ToULong());

        /// <summary>
        /// The reply carries only status and error. The status is cast directly to the result's
        /// RequestStatus enum, so a value the enum does not define is kept as a raw number.
        /// </summary>
        protected override Response CreateResponseFromDataObject(ResultDtoReceived dto) 
            => new Response((Response.RequestStatus) dto.Status, dto.Error);
    }
}
