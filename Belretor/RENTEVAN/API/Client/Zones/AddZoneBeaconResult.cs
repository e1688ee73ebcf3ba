/*
 * Outcome of AddZoneBeacon. The base Response counts as successful only when Status is Success;
 * any other status is a failure with an optional error message.
 */
using Belretor.RENTEVAN.API.Common.Messaging;

namespace Belretor.RENTEVAN.API.Client.Zones
{
    public class AddZoneBeaconResult : Response
    {
        public enum RequestStatus : byte
        {
            Success,
            ZoneNotFound,
            BeaconAlreadyExists
        }

        public RequestStatus Status { get; }

        internal AddZoneBeaconResult(RequestStatus status, string errorMessage = null) : base((status == RequestStatus.Success), errorMessage)
        {
            Status = status;
        }
    }
}
