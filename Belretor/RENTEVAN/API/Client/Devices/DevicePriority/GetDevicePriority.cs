using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Messaging;

namespace Belretor.RENTEVAN.API.Client.Devices.DevicePriority
{
    /// <summary>
    /// Request for the current stored priority for a device.
    /// </summary>
    public class GetDevicePriority :
        ApiMessageBase,
        IOutgoingRequest<DevicePriority>
    {
        /// <summary>
        /// The ID of the device whose <see cref="DevicePriority"/> is being requested.
        /// </summary>
        public DeviceId DeviceId { get; }

        /// <summary>
        /// Create a new device <see cref="DevicePriority"/> attempt.
        /// </summary>
        /// <param name="deviceId"></param>
        /// <param name="metadata"></param>
        internal GetDevicePriority(DeviceId deviceId, Belretor.RENTEVAN.Common.Metadata metadata = null) : base(metadata)
        {
            // Unlike SetDevicePriorityRequest, this request does not check for a default device
            // ID.
            DeviceId = deviceId;
        }
    }
}
