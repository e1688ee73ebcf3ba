/*
 * Holds the status returned for a SetRelayState request; its codes match DisconnectDevicesResponse
 * by name and byte value.
 */
using Belretor.RENTEVAN.API.Common.Messaging;

namespace Belretor.RENTEVAN.API.Client.Beacons.Relay
{
    /// <summary>
    /// Represents a result of the change relay state request.
    /// </summary>
    public class SetRelayStateResponse : Response
    {
        public enum RequestStatus : byte
        {
            Success = 0,
            AlreadyPending = 1,
            NotConnected = 2
        }

        public RequestStatus Status { get; }

        /// <summary>
        /// Only Success maps to a successful base response; AlreadyPending and NotConnected report
        /// failure.
        /// </summary>
        internal SetRelayStateResponse(RequestStatus status, string errorMessage = null) : base(status == RequestStatus.Success, errorMessage)
        {
            Status = status;
        }
    }
}
