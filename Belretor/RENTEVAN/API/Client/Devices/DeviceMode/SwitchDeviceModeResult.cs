using Belretor.RENTEVAN.API.Common.Messaging;

namespace Belretor.RENTEVAN.API.Client.Devices.DeviceMode
{
    /// <summary>
    /// Provides status information about the success or failure of a <see cref="DeviceMode"/> request.
    /// </summary>
    public class SwitchDeviceModeResult :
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
            /// Specified operation is not supported.
            /// </summary>
            NotSupported,

            /// <summary>
            /// No route to device.
            /// </summary>
            NoRoute,
        }

        /// <summary>
        /// The request status.
        /// </summary>
        public RequestStatus Status { get; }

        /// <summary>
        /// NotSupported and NoRoute are failures; only Success sets the base success flag.
        /// </summary>
        internal SwitchDeviceModeResult(RequestStatus status, string errorMessage = null) : base(status == RequestStatus.Success, errorMessage)
        {
            Status = status;
        }
    }
}
