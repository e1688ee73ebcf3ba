/*
 * Holds the outcome of a forced alarm clear; its status enum has the same names and byte values as
 * the plain clear result's enum.
 */
using Belretor.RENTEVAN.API.Common.Messaging;

namespace Belretor.RENTEVAN.API.Client.Alarms
{
    /// <summary>
    /// Represents a result of the request.
    /// </summary>
    public class AlarmForceClearResult : Response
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
        /// Only Success counts as success for the base response; NotFound, NotSupported, NoRoute
        /// and AlreadyCleared all report failure.
        /// </summary>
        internal AlarmForceClearResult(RequestStatus status, string errorMessage = null) : base(status == RequestStatus.Success, errorMessage)
        {
            Status = status;
        }
    }
}
