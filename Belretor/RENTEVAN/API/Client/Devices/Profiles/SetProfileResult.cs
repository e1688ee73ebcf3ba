using Belretor.RENTEVAN.API.Common.Messaging;

namespace Belretor.RENTEVAN.API.Client.Devices.Profiles {
    /// <summary>
    /// The result of SetProfile. The base response is successful only when Status is Success.
    /// </summary>
    public class SetProfileResult : Response {
        public RequestStatus Status { get; }

        internal SetProfileResult(RequestStatus status, string errorMessage = null)
            : base(status == RequestStatus.Success, errorMessage) {
            Status = status;
        }

        /// <summary>
        /// Byte-sized codes. Their numbering differs from RequestResult.RequestStatus, so do not
        /// compare them across types.
        /// </summary>
        public enum RequestStatus : byte {
            Success = 0x00,                    // success
            AlreadyPending = 0x01,             // there is pending request to change profile
            NotSupported = 0x02,               // the functionality is not supported
            NotConnected = 0x03,               // not connected
        }
    }
}
