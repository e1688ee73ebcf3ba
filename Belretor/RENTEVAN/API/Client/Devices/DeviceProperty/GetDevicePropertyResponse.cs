using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Messaging;

namespace Belretor.RENTEVAN.API.Client.Devices.DeviceProperty
{
    /// <summary>
    /// Response to a <see cref="GetDevicePropertyRequest"/>, containing the cached property of the specified device.
    /// </summary>
    public class GetDevicePropertyResponse :
        Response
    {
        /// <summary>
        /// Possible request statuses.
        /// </summary>
        public enum RequestStatus
        {
            /// <summary>
            /// Device found.
            /// </summary>
            Success,

            /// <summary>
            /// Device not found.
            /// </summary>
            DeviceNotFound,

            /// <summary>
            /// Backend system error.
            /// </summary>
            Error,

            /// <summary>
            /// Property not found.
            /// </summary>
            PropertyNotFound,
        }

        /// <summary>
        /// The request status.
        /// </summary>
        public RequestStatus Status { get; }

        /// <summary>
        /// The device property value. Valid if the device is found and operation is Success.
        /// </summary>
        public DeviceProperty Property { get; }

        /// <summary>
        /// Create a new response.
        /// </summary>
        /// <param name="status"></param>
        /// <param name="property"></param>
        public GetDevicePropertyResponse(RequestStatus status, DeviceProperty property)
            : base(status == RequestStatus.Success)
        {
            // Success is the only status that sets the base success flag; PropertyNotFound,
            // although added last, is a failure like the others.
            Status = status;
            // Property is only valid when Status is Success.
            Property = property;
        }
    }
}
