using Belretor.RENTEVAN.API.Common.Messaging;

namespace Belretor.RENTEVAN.API.Client.Devices.Functionality {
    /// <summary>
    /// A shared result for functionality requests such as scan window, lock and antenna. The get
    /// responses derive from it.
    /// </summary>
    public class RequestResult : Response {
        public RequestStatus Status { get; }

        internal RequestResult(RequestStatus status, string errorMessage = null)
            : base(status == RequestStatus.Success, errorMessage) {
            Status = status;
        }

        public enum RequestStatus : byte {
            Success = 0x00, // success
            AlreadyPending = 0x01, // there is a pending request
            NotConnected = 0x02, // the device is not connected
            Timeout = 0x03, // timeout
            Error = 0x04, // error
        }
    }
}
