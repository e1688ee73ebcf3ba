/*
 * Entry points for zone management. Each method wraps its arguments in the matching request
 * message and sends it through SendRequest, typed by request and reply. The request constructors
 * are internal and check their arguments, so empty Guids, default beacon ids, null or empty names
 * and a null query throw before anything is sent. Mutating calls return result objects with a
 * Status enum, while GetZone, GetZones and FindZones return Zone data directly.
 */
using System;
using System.Threading.Tasks;
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.Common;

namespace Belretor.RENTEVAN.API.Client.Zones
{
    public static class ConnectionExtensions
    {
        public static Task<CreateZoneResult> CreateZone(this IBackendConnection connection, string name, Metadata metadata = null) =>
            connection.SendRequest<CreateZone, CreateZoneResult>(new CreateZone(name, metadata));

        public static Task<RemoveZoneResult> RemoveZone(this IBackendConnection connection, Guid id, Metadata metadata = null) =>
            connection.SendRequest<RemoveZone, RemoveZoneResult>(new RemoveZone(id, metadata));

        public static Task<RenameZoneResult> RenameZone(this IBackendConnection connection, Guid id, string name, Metadata metadata = null) =>
            connection.SendRequest<RenameZone, RenameZoneResult>(new RenameZone(id, name, metadata));

        /// <summary>
        /// AddZoneBeacon and UpdateZoneBeacon take the radius as sbyte, while Zone replies report
        /// it back as an int in ZoneBeacon.SignalRadius.
        /// </summary>
        public static Task<AddZoneBeaconResult> AddZoneBeacon(this IBackendConnection connection, Guid zoneId, DeviceId beaconId, sbyte beaconRadius, Metadata metadata = null) =>
            connection.SendRequest<AddZoneBeacon, AddZoneBeaconResult>(new AddZoneBeacon(zoneId, beaconId, beaconRadius, metadata));

        public static Task<RemoveZoneBeaconResult> RemoveZoneBeacon(this IBackendConnection connection, Guid zoneId, DeviceId beaconId, Metadata metadata = null) =>
            connection.SendRequest<RemoveZoneBeacon, RemoveZoneBeaconResult>(new RemoveZoneBeacon(zoneId, beaconId, metadata));

        public static Task<UpdateZoneBeaconResult> UpdateZoneBeacon(
            this IBackendConnection connection, Guid zoneId, DeviceId beaconId, sbyte beaconRadius,
            Metadata metadata = null) =>
            connection.SendRequest<UpdateZoneBeacon, UpdateZoneBeaconResult>(new UpdateZoneBeacon(zoneId, beaconId, beaconRadius, metadata));

        public static Task<Zone> GetZone(this IBackendConnection connection, Guid id,
            Metadata metadata = null) =>
            connection.SendRequest<GetZone, Zone>(new GetZone(id, metadata));

        public static Task<Zone[]> GetZones(this IBackendConnection connection, Metadata metadata = null) =>
            connection.SendRequest<GetZones, Zone[]>(new GetZones(metadata));

        /// <summary>
        /// ZoneQueryBuilder converts implicitly to ZoneQuery, so a builder can be passed here
        /// directly; its Build runs at the call site.
        /// </summary>
        public static Task<Zone[]> FindZones(this IBackendConnection connection, ZoneQuery query, Metadata metadata = null) =>
            connection.SendRequest<FindZones, Zone[]>(new FindZones(query, metadata));
    }
}
