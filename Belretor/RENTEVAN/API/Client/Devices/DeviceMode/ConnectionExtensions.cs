using System.Threading.Tasks;

using Belretor.RENTEVAN.API.Common;

namespace Belretor.RENTEVAN.API.Client.Devices.DeviceMode
{
    /// <summary>
    /// Contains extension methods for <see cref="IBackendConnection"/> related to device mode.
    /// </summary>
    public static class ConnectionExtensions
    {
        /// <summary>
        /// Request a device to switch to a particular mode.
        /// </summary>
        /// <param name="connection"></param>
        /// <param name="deviceId"></param>
        /// <param name="deviceMode"></param>
        /// <param name="metadata"></param>
        /// <returns></returns>
        public static Task<SwitchDeviceModeResult> SwitchDeviceMode(this IBackendConnection connection, DeviceId deviceId, DeviceMode deviceMode, Belretor.RENTEVAN.Common.Metadata metadata = null)
        {
            // Any mode value is accepted. SwitchDeviceMode rejects only a default device ID, and
            // whether the device supports the mode is reported through the result status.
            return connection.SendRequest<SwitchDeviceMode, SwitchDeviceModeResult>(new SwitchDeviceMode(deviceId, deviceMode, metadata));
        }
    }
}
