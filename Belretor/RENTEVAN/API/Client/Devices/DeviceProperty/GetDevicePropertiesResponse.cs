using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Messaging;

namespace Belretor.RENTEVAN.API.Client.Devices.DeviceProperty
{
    /// <summary>
    /// Response to a <see cref="GetDevicePropertiesRequest"/>, containing the cached properties of the specified device.
    /// </summary>
    public class GetDevicePropertiesResponse :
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
        }

        /// <summary>
        /// The request status.
        /// </summary>
        public RequestStatus Status { get; }


        /// <summary>
        /// Device property list if the device is found and operation is Success
        /// </summary>
        public DeviceProperty[] Properties { get; }

        /// <summary>
        /// Create a new response.
        /// </summary>
        /// <param name="status"></param>
        /// <param name="properties"></param>
        public GetDevicePropertiesResponse(RequestStatus status, DeviceProperty[] properties)
            : base(status == RequestStatus.Success)
        {
            // The base success flag is true only for Success. DeviceNotFound and Error are both
            // failures.
            Status = status;
            // Properties is only meaningful on Success; for other statuses it may be null or
            // empty, whatever the sender supplied.
            Properties = properties;
        }
    }
}
