using Belretor.RENTEVAN.API.Common.Messaging;

namespace Belretor.RENTEVAN.API.Client.Devices.Lights {
    /// <summary>
    /// The result of a light switch request. It is successful only for Success.
    /// </summary>
    public class LightSwitchResult : Response {
        public RequestStatus Status { get; }

        internal LightSwitchResult(RequestStatus status, string errorMessage = null)
            : base(status == RequestStatus.Success, errorMessage) {
            Status = status;
        }

        /// <summary>
        /// These codes have their own numbering. For example, 0x01 here is NotSupported, while in
        /// SetProfileResult it is AlreadyPending.
        /// </summary>
        public enum RequestStatus : byte {
            Success = 0x00,             // success
            NotSupported = 0x01,        // the functionality is not supported
            NoRoute = 0x02,             // there is no route to the given device
        }
    }
}
