/*
 * Extension methods on IBackendConnection for a beacon's antenna. Each builds the matching request
 * message from its arguments and returns the SendRequest task without awaiting it, and metadata
 * defaults to null.
 */
using System.Threading.Tasks;
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.Common;

namespace Belretor.RENTEVAN.API.Client.Devices.Functionality.Antenna {
    public static class ConnectionExtension {
        public static Task<RequestResult> SelectAntenna(this IBackendConnection connection, DeviceId beaconId,
            AntennaType antennaType, Metadata metadata = null) {
            var request = new SelectAntenna(beaconId, antennaType, metadata);
            // SelectAntenna is answered by a plain RequestResult, while GetAntenna below expects a
            // GetAntennaResponse that also carries the antenna type.
            return connection.SendRequest<SelectAntenna, RequestResult>(request);
        }

        public static Task<GetAntennaResponse> GetAntenna(this IBackendConnection connection, DeviceId beaconId,
            Metadata metadata = null) {
            var request = new GetAntennaRequest(beaconId, metadata);
            return connection.SendRequest<GetAntennaRequest, GetAntennaResponse>(request);
        }
    }
}
