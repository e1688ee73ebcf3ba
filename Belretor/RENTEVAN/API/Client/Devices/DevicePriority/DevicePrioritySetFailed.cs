using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Messaging;

namespace Belretor.RENTEVAN.API.Client.Devices.DevicePriority
{
    /// <summary>
    /// Event indicating an attempt to set the device’s priority has failed.
    /// </summary>
    /// <remarks>
    /// If the priority in this event is equal to the current stored priority, then the cached priority
    /// value in the backend was overridden or this message was received from the device more recently
    /// than another priority-changing message.
    /// 
    /// If the priority in this event is different than the current stored priority, then the backend
    /// received the new value but the backend received a different value from the device.
    /// </remarks>
    public class DevicePrioritySetFailed : ApiMessageBase, IEvent
    {
        /// <summary>
        /// Reasons for failure.
        /// </summary>
        public enum FailReason : byte
        {
            /// <summary>
            /// Failure for an unknown reason.
            /// </summary>
            Unknown = 0,

            /// <summary>
            /// No route to device.
            /// </summary>
            NoRoute = 1,
        }

        /// <summary>
        /// The ID of the node whose priority change failed.
        /// </summary>
        public DeviceId DeviceId { get; }

        /// <summary>
        /// The requested priority that was not applied.  Do not use for resolving the device’s current priority.
        /// </summary>
        public bool Priority { get; }

        /// <summary>
        /// Indicates the reason for the failure.
        /// </summary>
        public FailReason Reason { get; }

        /// <summary>
        /// Create a new priority failed event.
        /// </summary>
        /// <param name="deviceId"></param>
        /// <param name="priority"></param>
        /// <param name="reason"></param>
        /// <param name="metadata"></param>
        internal DevicePrioritySetFailed(DeviceId deviceId, bool priority, FailReason reason, Belretor.RENTEVAN.Common.Metadata metadata = null) : base(metadata)
        {
            // Priority holds the value that was requested and not applied, so it must not be read
            // as the device's current state.
            this.DeviceId = deviceId;
            Priority = priority;
            Reason = reason;
        }
    }
}
