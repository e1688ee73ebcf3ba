using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Messaging;

namespace Belretor.RENTEVAN.API.Client.Devices.DeviceMode
{
    /// <summary>
    /// Event indicating a device operating mode could not be updated.
    /// </summary>
    public class DeviceModeUpdateFailed :
        ApiMessageBase,
        IEvent
    {
        /// <summary>
        /// The ID of the device which has failed to update its mode.
        /// </summary>
        public DeviceId DeviceId { get; }

        /// <summary>
        /// The <see cref="DeviceMode"/> that the device should have been set to.
        /// </summary>
        public DeviceMode DeviceMode { get; }

        /// <summary>
        /// Reason for failure.
        /// </summary>
        public DeviceModeUpdateFailedReason Reason { get; }

        /// <summary>
        /// DeviceMode is the mode that was requested, not the mode the device is currently in.
        /// </summary>
        internal DeviceModeUpdateFailed(DeviceId deviceId, DeviceMode deviceMode, DeviceModeUpdateFailedReason reason)
        {
            DeviceId = deviceId;
            DeviceMode = deviceMode;
            Reason = reason;
        }
    }
}
