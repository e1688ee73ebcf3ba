/*
 * Reply to GetRiserGCount with a byte-based status; only Success sets the base success flag, while
 * NotSupported, NoRoute and InvalidThreshold count as failures with an optional error message.
 */
using Belretor.RENTEVAN.API.Common.Messaging;

namespace Belretor.RENTEVAN.API.Client.RiserTrackers
{
    public class GetRiserGCountResult : Response
    {
        public RequestStatus Status { get; }

        internal GetRiserGCountResult(RequestStatus status, string errorMessage = null) : base(status == RequestStatus.Success, errorMessage)
        {
            Status = status;
        }

        public enum RequestStatus : byte
        {
            Success,
            NotSupported,
            NoRoute,
            InvalidThreshold
        }
    }
}
