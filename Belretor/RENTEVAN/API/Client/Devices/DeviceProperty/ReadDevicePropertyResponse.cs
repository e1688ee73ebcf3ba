using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Messaging;

namespace Belretor.RENTEVAN.API.Client.Devices.DeviceProperty
{
    /// <summary>
    /// Response to an attempt to request a device property.
    /// </summary>
    public class ReadDevicePropertyResponse :
        Response
    {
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
        /// <param name="requestStatus"></param>
        public ReadDevicePropertyResponse(RequestStatus requestStatus)
            : base(requestStatus == RequestStatus.Success)
        {
            // Only Success sets the base success flag. RouteNotFound and Error are failures.
            Status = requestStatus;
        }
    }
}
