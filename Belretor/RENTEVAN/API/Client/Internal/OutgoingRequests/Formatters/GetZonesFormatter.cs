/*
 * Converts the reply to a ZONE_GET_ALL request into an array of API Zone objects, building each
 * zone the same way as the single-zone formatter. Zones are gathered into a list one at a time and
 * copied to an array at the end. A missing or empty zone list short-circuits to an empty array.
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
using System.Collections.Generic;
using System.Linq;

namespace Belretor.RENTEVAN.API.Client.Internal.OutgoingRequests.Formatters
{
    internal class GetZonesFormatter : OutgoingRequestFormatter<GetZones, RENTEVAN.API.Client.Zones.Zone[], GetAllZonesCompleted>
    {
        public GetZonesFormatter() : base(ClientMessageId.ZONE_GET_ALL, ClientMessageId.ZONE_GET_ALL_COMPLETED)
        {   
        }

        protected override RENTEVAN.API.Client.Zones.Zone[] CreateResponseFromDataObject(GetAllZonesCompleted dto)
        {
            // Both a null and a zero-length Zones array return the shared empty array, so the loop
            // runs only when there are entries.
            if (dto.Zones == null || dto.Zones.Length < 1)
                return Array.Empty<RENTEVAN.API.Client.Zones.Zone>();

            List<RENTEVAN.API.Client.Zones.Zone> list = new List<RENTEVAN.API.Client.Zones.Zone>();
            foreach (Protocol.Client.Dto.ClientZoneDtos.Zone zone in dto.Zones)
            {
                // A null or empty Beacons array gives an empty beacon array without running the
                // projection. Otherwise each beacon maps to a ZoneBeacon with its device id,
                // radius and added time.
                RENTEVAN.API.Client.Zones.Zone objZone = new RENTEVAN.API.Client.Zones.Zone(
                    zone.Id,
                    zone.Name,
                    zone.Created.FromDto(),
                    zone.Modified.FromDto(),
                    zone.Beacons == null || zone.Beacons.Length < 1 ? Array.Empty<RENTEVAN.API.Client.Zones.ZoneBeacon>() : zone.Beacons.Select((s) => new RENTEVAN.API.Client.Zones.ZoneBeacon(new DeviceId(s.Id), s.Radius, s.Added.FromDto())).ToArray());
                
                list.Add(objZone);
            }
            // ToArray copies the collected zones into a new array in the same order as the reply.
            return list.ToArray();
        }
    }
}
