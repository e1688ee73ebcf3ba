using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Messaging;

namespace Belretor.RENTEVAN.API.Client.Devices.DevicePriority
{
    /// <summary>
    /// Describes a device priority.
    /// </summary>
    public class DevicePriority
    {
        /// <summary>
        /// The ID of the node having its priority set.
        /// </summary>
        public DeviceId DeviceId { get; }

        /// <summary>
        /// The actual priority state.
        /// </summary>
        public bool Priority { get; }

        /// <summary>
        /// Create a new priority object.
        /// </summary>
        /// <param name="deviceId"></param>
        /// <param name="priority"></param>
        internal DevicePriority(DeviceId deviceId, bool priority)
        {
            // Internal: instances are built only inside this library, and only as responses.
            DeviceId = deviceId;
            Priority = priority;
        }
    }
}
