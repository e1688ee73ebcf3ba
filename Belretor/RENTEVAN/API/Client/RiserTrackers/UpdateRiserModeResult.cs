/*
 * Reply to UpdateRiserMode; the base success flag is true only for Success, while NotSupported and
 * NoRoute are failures that may carry an error message.
 */
using Belretor.RENTEVAN.API.Common.Messaging;

namespace Belretor.RENTEVAN.API.Client.RiserTrackers
{
    public class UpdateRiserModeResult : Response
    {
        public RequestStatus Status { get; }

        internal UpdateRiserModeResult(RequestStatus status, string errorMessage = null) : base(status == RequestStatus.Success, errorMessage)
        {
            Status = status;
        }

        public enum RequestStatus : byte
        {
            Success,
            NotSupported,
            NoRoute
        }
    }
}
