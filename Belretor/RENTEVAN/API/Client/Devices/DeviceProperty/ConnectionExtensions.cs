using System.Threading.Tasks;

using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.Common.Identifiers;

namespace Belretor.RENTEVAN.API.Client.Devices.DeviceProperty
{
    /// <summary>
    /// Each method wraps one request in its message type and awaits the paired response type
    /// through SendRequest; the connection does the sending, so these helpers add no checks of
    /// their own.
    /// </summary>
    public static class ConnectionExtensions
    {
        /// <summary>
        /// Ask the backend to asynchronously request the specified property from the specified device.
        /// </summary>
        /// <param name="connection"></param>
        /// <param name="deviceId"></param>
        /// <param name="property"></param>
        /// <param name="priority"></param>
        /// <returns></returns>
        public static Task<ReadDevicePropertyResponse> ReadDeviceProperty(this IBackendConnection connection, DeviceId deviceId, Identifier property, MtMessagePriority priority = MtMessagePriority.Medium)
        {
            // Priority defaults to Medium here, while WriteDeviceProperty takes it as a required
            // argument. The returned response reports only whether the backend accepted the read;
            // the value arrives later in a ReadDevicePropertyComplete or ReadDevicePropertyFailed
            // event.
            return connection.SendRequest<ReadDevicePropertyRequest, ReadDevicePropertyResponse>(new ReadDevicePropertyRequest(deviceId, property, priority));
        }

        /// <summary>
        /// Retrieve the locally-cached value of the specified device property.
        /// </summary>
        /// <param name="connection"></param>
        /// <param name="deviceId"></param>
        /// <param name="property"></param>
        /// <returns></returns>
        public static Task<GetDevicePropertyResponse> GetDeviceProperty(this IBackendConnection connection, DeviceId deviceId, Identifier property)
        {
            // This reads the value already cached by the backend and sends nothing to the device,
            // so it can be stale until a read or an update event refreshes it.
            return connection.SendRequest<GetDevicePropertyRequest, GetDevicePropertyResponse>(new GetDevicePropertyRequest(deviceId, property));
        }

        /// <summary>
        /// Retrieve all cached property values for the specifieed device.
        /// </summary>
        /// <param name="connection"></param>
        /// <param name="deviceId"></param>
        /// <returns></returns>
        public static Task<GetDevicePropertiesResponse> GetDeviceProperties(this IBackendConnection connection, DeviceId deviceId)
        {
            return connection.SendRequest<GetDevicePropertiesRequest, GetDevicePropertiesResponse>(new GetDevicePropertiesRequest(deviceId));
        }

        /// <summary>
        /// Ask the backend to write the specified device property.
        /// </summary>
        /// <param name="connection"></param>
        /// <param name="deviceId"></param>
        /// <param name="property"></param>
        /// <param name="priority"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static Task<WriteDevicePropertyResponse> WriteDeviceProperty(this IBackendConnection connection, DeviceId deviceId, Identifier property, MtMessagePriority priority, byte[] value)
        {
            // The value array is handed to the request as is, so changing it after this call also
            // changes what the request holds.
            return connection.SendRequest<WriteDevicePropertyRequest, WriteDevicePropertyResponse>(new WriteDevicePropertyRequest(deviceId, property, priority, value));
        }
    }
}
