/*
 * Extension methods on IBackendConnection for device usage. GetDeviceUsage asks for one device's
 * record and GetDeviceUsages for an array of records, and each returns the SendRequest task
 * directly.
 */
using System.Threading.Tasks;
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.Common;

namespace Belretor.RENTEVAN.API.Client.Devices.Usage {
    public static class ConnectionExtensions {
        public static Task<DeviceUsage> GetDeviceUsage(this IBackendConnection connection, DeviceId deviceId, Metadata metadata = null) {
            return connection.SendRequest<GetDeviceUsage, DeviceUsage>(new GetDeviceUsage(deviceId, metadata));
        }

        public static Task<DeviceUsage[]> GetDeviceUsages(this IBackendConnection connection, Metadata metadata = null) {
            return connection.SendRequest<GetDeviceUsages, DeviceUsage[]>(new GetDeviceUsages(metadata));
        }
    }
}
