/*
 * Outcome of RenameZone. The base success flag is true only for Success, and NotFound is the one
 * failure status.
 */
using Belretor.RENTEVAN.API.Common.Messaging;

namespace Belretor.RENTEVAN.API.Client.Zones
{
    public class RenameZoneResult : Response
    {
        public enum RequestStatus : byte
        {
            Success,
            NotFound
        }

        public RequestStatus Status { get; }

        internal RenameZoneResult(RequestStatus status, string errorMessage = null) : base((status == RequestStatus.Success), errorMessage)
        {
            Status = status;
        }
    }
}
