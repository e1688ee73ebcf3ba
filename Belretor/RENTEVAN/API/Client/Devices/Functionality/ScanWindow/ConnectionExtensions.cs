/*
 * Extension methods on IBackendConnection that set and read a device's scan window size; each
 * builds a request and returns the SendRequest task without awaiting it.
 */
using System.Threading.Tasks;
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.Common;

namespace Belretor.RENTEVAN.API.Client.Devices.Functionality.ScanWindow {
    public static class ConnectionExtensions {
        public static Task<RequestResult> SetScanWindow(this IBackendConnection connection, DeviceId beaconId, byte windowSize, Metadata metadata = null) {
            // The SetScanWindow constructor rejects a default beaconId or a windowSize outside 5
            // to 95 before anything is sent, so a value of 100 fails here rather than on the
            // connection.
            var request = new SetScanWindow(beaconId, windowSize, metadata);
            return connection.SendRequest<SetScanWindow, RequestResult>(request);
        }
        public static Task<GetScanWindowResponse> GetScanWindow(this IBackendConnection connection, DeviceId deviceId, Metadata metadata = null) {
            var request = new GetScanWindowRequest(deviceId, metadata);
            return connection.SendRequest<GetScanWindowRequest, GetScanWindowResponse>(request);
        }
    }
}
