/*
 * Extension methods on IBackendConnection that read and set a device's network lock byte. Each
 * wraps its arguments in a request message and returns the SendRequest task directly, with
 * metadata defaulting to null.
 */
using System.Threading.Tasks;
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.Common;

namespace Belretor.RENTEVAN.API.Client.Devices.Functionality.Lock {
    public static class ConnectionExtension {
        public static Task<GetLockResponse> GetLock(this IBackendConnection connection, DeviceId deviceId,
            Metadata metadata = null) {
            var request = new GetLockRequest(deviceId, metadata);
            return connection.SendRequest<GetLockRequest, GetLockResponse>(request);
        }

        public static Task<RequestResult> SetLock(this IBackendConnection connection, DeviceId deviceId,
            byte networkLock, bool multicast, Metadata metadata = null) {
            // networkLock and multicast are copied into the SetLockRequest unchanged, and the
            // reply is a plain RequestResult with no lock value in it.
            var request = new SetLockRequest(deviceId, networkLock, multicast, metadata);
            return connection.SendRequest<SetLockRequest, RequestResult>(request);
        }
    }
}
