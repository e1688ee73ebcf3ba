using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Messaging;
using Belretor.RENTEVAN.Common.Validation;

namespace Belretor.RENTEVAN.API.Client.Devices.DeviceMode
{
    /// <summary>
    /// Request to switch a device to a particular mode.
    /// </summary>
    public class SwitchDeviceMode :
        ApiMessageBase,
        IOutgoingRequest<SwitchDeviceModeResult>
    {
        /// <summary>
        /// The ID of the device to switch modes.
        /// </summary>
        public DeviceId DeviceId { get; }

        /// <summary>
        /// The <see cref="DeviceMode"/> the device should be switched to.
        /// </summary>
        public DeviceMode DeviceMode { get; }

        internal SwitchDeviceMode(DeviceId deviceId, DeviceMode deviceMode, Belretor.RENTEVAN.Common.Metadata metadata) : base(metadata)
        {
            // The device ID is checked before any field is assigned, so an invalid request is
            // never half-built.
            Ensure.NotDefault(deviceId, nameof(deviceId));

            DeviceId = deviceId;
            DeviceMode = deviceMode;
        }
    }
}
