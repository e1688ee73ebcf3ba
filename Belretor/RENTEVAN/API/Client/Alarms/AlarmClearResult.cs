/*
 * Carries the outcome of an alarm clear request as a status code and tells the base response it
 * succeeded only when that code is Success.
 */
using Belretor.RENTEVAN.API.Common.Messaging;

namespace Belretor.RENTEVAN.API.Client.Alarms
{
    /// <summary>
    /// Represents a request result.
    /// </summary>
    public class AlarmClearResult : Response
    {
        public enum RequestStatus : byte
        {
            Success = 0,
            NotFound = 1,
            NotSupported = 2,
            NoRoute = 3,
            AlreadyCleared = 4
        }

        public RequestStatus Status { get; }

        /// <summary>
        /// Any other code, even AlreadyCleared, makes the base response report failure.
        /// </summary>
        internal AlarmClearResult(RequestStatus status, string errorMessage = null) : base(status == RequestStatus.Success, errorMessage)
        {
            Status = status;
        }
    }
}
