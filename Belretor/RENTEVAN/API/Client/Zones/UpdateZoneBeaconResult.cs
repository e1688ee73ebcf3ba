/*
 * Outcome of UpdateZoneBeacon. Success is true only for Success; ZoneNotFound and BeaconNotFound
 * tell which lookup failed, with an optional error message.
 */
using Belretor.RENTEVAN.API.Common.Messaging;

namespace Belretor.RENTEVAN.API.Client.Zones
{
    public class UpdateZoneBeaconResult : Response
    {
        public enum RequestStatus : byte
        {
            Success,
            ZoneNotFound,
            BeaconNotFound
        }

        public RequestStatus Status { get; }

        internal UpdateZoneBeaconResult(RequestStatus status, string errorMessage = null) : base((status == RequestStatus.Success), errorMessage)
        {
            Status = status;
        }
    }
}
