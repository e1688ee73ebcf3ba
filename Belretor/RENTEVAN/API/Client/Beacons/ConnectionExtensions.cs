using System.Threading.Tasks;
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.Common;
using Belretor.RENTEVAN.API.Client.Beacons.Disconnect;

namespace Belretor.RENTEVAN.API.Client.Beacons
{
    /// <summary>
    /// Provides extensions for IBackendConnection to work with beacons.
    /// </summary>
    public static class ConnectionExtensions
    {
        /// <summary>
        /// Tries to find a beacon.
        /// </summary>
        /// <param name="connection">Device connection to the Belretor back end.</param>
        /// <param name="id">Identifier of a beacon.</param>
        /// <param name="metadata">Optional metadata.</param>
        /// <returns>A task with a beacon, or null if not found.</returns>
        public static Task<Beacon> GetBeacon(this IBackendConnection connection, DeviceId id, Metadata metadata = null)
        {
            // No check runs here; a default id is rejected by the GetBeacon constructor before
            // anything is sent.
            var request = new GetBeacon(id, metadata);
            return connection.SendRequest<GetBeacon, Beacon>(request);
        }

        /// <summary>
        /// Gets all available beacons.
        /// </summary>
        /// <param name="connection">Device connection to the Belretor back end.</param>
        /// <param name="metadata">Optional metadata.</param>
        /// <returns>An array of all available beacons.</returns>
        public static Task<Beacon[]> GetBeacons(this IBackendConnection connection, Metadata metadata = null)
        {
            var request = new GetBeacons(metadata);
            return connection.SendRequest<GetBeacons, Beacon[]>(request);
        }

        /// <summary>
        /// Finds all beacons matching the specified criteria. All non specified criteria options are ignored.
        /// </summary>
        /// <param name="connection">Device connection to the Belretor back end.</param>
        /// <param name="query">Beacon query.</param>
        /// <param name="metadata">Optional metadata.</param>
        /// <returns>An array of all beacons matching the specified criteria.</returns>
        public static Task<Beacon[]> FindBeacons(this IBackendConnection connection, BeaconQuery query, Metadata metadata = null)
        {
            // A null query throws in the FindBeacons constructor, so nothing is sent. An
            // implicitly converted builder has already been validated by Build.
            var request = new FindBeacons(query, metadata);
            return connection.SendRequest<FindBeacons, Beacon[]>(request);
        }

        /// <summary>
        /// Disconnects all connected device from the selected beacon.
        /// </summary>
        /// <param name="connection">Device connection to the Belretor back end.</param>
        /// <param name="beaconId">Identifier of a beacon to issue the disconnect from.</param>
        /// <param name="metadata">Optional metadata.</param>
        /// <returns>A result of the requested operation.</returns>
        public static Task<DisconnectDevicesResponse> DisconnectDevices(this IBackendConnection connection, DeviceId beaconId, Metadata metadata = null)
        {
            // The beacon id is not validated here or in the request constructor, so a default id
            // is sent as it stands.
            var request = new DisconnectDevicesRequest(beaconId, metadata);
            return connection.SendRequest<DisconnectDevicesRequest, DisconnectDevicesResponse>(request);
        }
    }
}
