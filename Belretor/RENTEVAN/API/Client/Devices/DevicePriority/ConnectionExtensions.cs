using System.Threading.Tasks;

using Belretor.RENTEVAN.API.Common;

namespace Belretor.RENTEVAN.API.Client.Devices.DevicePriority
{
    /// <summary>
    /// Contains extension methods for <see cref="IBackendConnection"/> related to <see cref="DevicePriority"/>.
    /// </summary>
    public static class ConnectionExtensions
    {
        /// <summary>
        /// Attempt to set the specified device priority.
        /// </summary>
        /// <param name="connection"></param>
        /// <param name="deviceId"></param>
        /// <param name="priority"></param>
        /// <param name="metadata"></param>
        /// <returns></returns>
        public static Task<SetDevicePriorityResponse> SetDevicePriority(this IBackendConnection connection, DeviceId deviceId, bool priority, Belretor.RENTEVAN.Common.Metadata metadata = null)
        {
            // Metadata defaults to null. The request constructor throws if deviceId is the default
            // value.
            return connection.SendRequest<SetDevicePriorityRequest, SetDevicePriorityResponse>(new SetDevicePriorityRequest(deviceId, priority, metadata));
        }

        /// <summary>
        /// Request the device priority.
        /// </summary>
        /// <param name="connection"></param>
        /// <param name="deviceId"></param>
        /// <param name="metadata"></param>
        /// <returns></returns>
        public static Task<DevicePriority> GetDevicePriority(this IBackendConnection connection, DeviceId deviceId, Belretor.RENTEVAN.Common.Metadata metadata = null)
        {
            // The request and the response share the name GetDevicePriority/DevicePriority. The
            // reply reports the backend's stored priority rather than the value read live from the
            // device.
            return connection.SendRequest<GetDevicePriority, DevicePriority>(new GetDevicePriority(deviceId, metadata));
        }
    }
}
