using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Messaging;
using Belretor.RENTEVAN.Common.Identifiers;

namespace Belretor.RENTEVAN.API.Client.Devices.DeviceProperty
{
    /// <summary>
    /// Response to an attempt to request to write a device property.
    /// </summary>
    public class WriteDevicePropertyResponse :
        Response
    {
        /// <summary>
        /// Device being requested.
        /// </summary>
        public DeviceId DeviceId { get; }

        /// <summary>
        /// Property being requested for write.
        /// </summary>
        public Identifier Property { get; }

        /// <summary>
        /// Possible request statuses.
        /// </summary>
        public enum RequestStatus : byte
        {
            /// <summary>
            /// Operation successful.
            /// </summary>
            Success,

            /// <summary>
            /// Device not found.
            /// </summary>
            DeviceNotFound,

            /// <summary>
            /// No route to device.
            /// </summary>
            RouteNotFound,

            /// <summary>
            /// Device already has pending message.
            /// </summary>
            AlreadyPending,

            /// <summary>
            /// No response from device.
            /// </summary>
            Timeout,

            /// <summary>
            /// System error.
            /// </summary>
            Error,
        }

        /// <summary>
        /// The request status.
        /// </summary>
        public RequestStatus Status { get; }

        /// <summary>
        /// Create a new response.
        /// </summary>
        /// <param name="deviceId"></param>
        /// <param name="property"></param>
        /// <param name="status"></param>
        public WriteDevicePropertyResponse(DeviceId deviceId, Identifier property, RequestStatus status)
            : base(status == RequestStatus.Success)
        {
            // Only Success counts as success for the base class. AlreadyPending means the device
            // already has a message waiting, and Timeout means the device did not answer.
            DeviceId = deviceId;
            Property = property;
            Status = status;
        }
    }
}
