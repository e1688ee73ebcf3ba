using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Messaging;
using Belretor.RENTEVAN.Common.Validation;

namespace Belretor.RENTEVAN.API.Client.Devices.DevicePriority
{
    /// <summary>
    /// Request to set the specified device priority.
    /// </summary>
    public class SetDevicePriorityRequest :
        ApiMessageBase,
        IOutgoingRequest<SetDevicePriorityResponse>
    {
        /// <summary>
        /// The ID of the device to set priority for.
        /// </summary>
        public DeviceId DeviceId { get; }

        /// <summary>
        /// The priority state we’re trying to set.
        /// </summary>
        public bool Priority { get; }

        /// <summary>
        /// Create a new device SetPriority attempt.
        /// </summary>
        /// <param name="deviceId"></param>
        /// <param name="priority"></param>
        /// <param name="metadata"></param>
        internal SetDevicePriorityRequest(DeviceId deviceId, bool priority, Belretor.RENTEVAN.Common.Metadata metadata = null) : base(metadata)
        {
            // A default device ID is rejected here before the request is built, so the caller gets
            // an error up front.
            Ensure.NotDefault(deviceId, nameof(deviceId));

            DeviceId = deviceId;
            Priority = priority;
        }
    }
}
