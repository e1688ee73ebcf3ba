/*
 * Fetches one zone by id. The request's Id is copied into the protocol GetZone DTO under ZONE_GET.
 * The GetZoneCompleted reply becomes an API Zone with its beacons, or null when the reply has no
 * zone.
 */
using Belretor.RENTEVAN.Protocol.Client.Protocol;
using System;
using Belretor.RENTEVAN.API.Core.OutgoingRequests;
using Belretor.RENTEVAN.API.Client.Zones;
using static Belretor.RENTEVAN.Protocol.Client.Dto.ClientZoneDtos;
using static Belretor.RENTEVAN.Protocol.Core.Dto.Extensions;
using Belretor.RENTEVAN.Protocol.Client.Dto;
using Belretor.RENTEVAN.Protocol.Core.Dto;
using Belretor.RENTEVAN.API.Common;
using System.Linq;

namespace Belretor.RENTEVAN.API.Client.Internal.OutgoingRequests.Formatters
{
    internal class GetZoneFormatter : OutgoingRequestFormatter<RENTEVAN.API.Client.Zones.GetZone, RENTEVAN.API.Client.Zones.Zone, Protocol.Client.Dto.ClientZoneDtos.GetZone, GetZoneCompleted>
    {
        public GetZoneFormatter() : base(ClientMessageId.ZONE_GET, ClientMessageId.ZONE_GET_COMPLETED)
        {   
        }

        protected override Protocol.Client.Dto.ClientZoneDtos.GetZone CreateDataObjectFromRequest(RENTEVAN.API.Client.Zones.GetZone request)
        {
            return new Protocol.Client.Dto.ClientZoneDtos.GetZone(request.Id);
        }
        protected override RENTEVAN.API.Client.Zones.Zone CreateResponseFromDataObject(GetZoneCompleted dto)
        {
            // Returning null here lets a missing zone reach the caller as an empty result, rather
            // than failing when the zone's fields are read below.
            if (dto.Zone == null)
                return null;

            Protocol.Client.Dto.ClientZoneDtos.Zone zone = dto.Zone;
            // Created and Modified times are converted through FromDto. Each beacon becomes a
            // ZoneBeacon with its device id, radius and added time, and a null Beacons list
            // becomes an empty array.
            return new RENTEVAN.API.Client.Zones.Zone(
                zone.Id,
                zone.Name,
                zone.Created.FromDto(),
                zone.Modified.FromDto(),
                zone.Beacons?.Select((s) => new RENTEVAN.API.Client.Zones.ZoneBeacon(new DeviceId(s.Id), s.Radius, s.Added.FromDto())).ToArray() ?? Array.Empty<RENTEVAN.API.Client.Zones.ZoneBeacon>());
        }
    }
}
