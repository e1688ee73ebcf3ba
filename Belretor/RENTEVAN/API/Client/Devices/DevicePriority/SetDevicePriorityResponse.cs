using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Messaging;

namespace Belretor.RENTEVAN.API.Client.Devices.DevicePriority
{
    /// <summary>
    /// Provides status information about the success or failure of a priority request.
    /// </summary>
    public class SetDevicePriorityResponse :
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
            /// No route to device.
            /// </summary>
            NoRoute,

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
        /// ID of the device whose priority was set.
        /// </summary>
        public DeviceId DeviceId { get; }

        /// <summary>
        /// Create a new response.
        /// </summary>
        /// <param name="status"></param>
        /// <param name="errorMessage"></param>
        /// <param name="deviceId"></param>
        /// <param name="metadata"></param>
        internal SetDevicePriorityResponse(DeviceId deviceId, RequestStatus status, string errorMessage = null, Belretor.RENTEVAN.Common.Metadata metadata = null)
            : base(status == RequestStatus.Success, errorMessage)
        {
            // The error message goes to the base Response, and only Success sets its success flag.
            // The metadata parameter is accepted but not passed on in this constructor.
            DeviceId = deviceId;
            Status = status;
        }
    }
}
