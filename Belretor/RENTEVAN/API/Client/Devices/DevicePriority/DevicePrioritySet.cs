using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Messaging;

namespace Belretor.RENTEVAN.API.Client.Devices.DevicePriority
{
    /// <summary>
    /// Event indicating the priority for a given device has been changed.
    /// </summary>
    public class DevicePrioritySet : ApiMessageBase, IEvent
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
        /// Create a new priority set event.
        /// </summary>
        /// <param name="deviceId"></param>
        /// <param name="priority"></param>
        /// <param name="metadata"></param>
        internal DevicePrioritySet(DeviceId deviceId, bool priority, Belretor.RENTEVAN.Common.Metadata metadata = null) : base(metadata)
        {
            // This event reports a priority change that was applied, unlike
            // DevicePrioritySetFailed.
            this.DeviceId = deviceId;
            Priority = priority;
        }
    }
}
