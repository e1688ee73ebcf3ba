using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Messaging;

namespace Belretor.RENTEVAN.API.Client.Devices.DeviceMode
{
    /// <summary>
    /// Event indicating a device operating mode has been updated.
    /// </summary>
    public class DeviceModeUpdated :
        ApiMessageBase,
        IEvent
    {
        /// <summary>
        /// The ID of the device whose mode has been updated.
        /// </summary>
        public DeviceId DeviceId { get; }

        /// <summary>
        /// The <see cref="DeviceMode"/>.
        /// </summary>
        public DeviceMode DeviceMode { get; }

        /// <summary>
        /// Internal: the library raises this event once the mode has actually been updated.
        /// </summary>
        internal DeviceModeUpdated(DeviceId deviceId, DeviceMode deviceMode)
        {
            DeviceId = deviceId;
            DeviceMode = deviceMode;
        }
    }
}
