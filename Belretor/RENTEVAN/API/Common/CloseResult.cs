using Belretor.RENTEVAN.API.Common.Exceptions;

namespace Belretor.RENTEVAN.API.Common {
    /// <summary>
    /// Represents connection close details.
    /// </summary>
    public struct CloseResult {
        /// <summary>
        /// Close reason.
        /// </summary>
        public CloseReason Reason { get; }
        /// <summary>
        /// Description.
        /// </summary>
        public string Description { get; }
        /// <summary>
        /// Exception.
        /// </summary>
        public APIException Exception { get; }

        /// <summary>
        /// Initializes new instance of <see cref="CloseResult"/>.
        /// </summary>
        /// <param name="reason">Close reason.</param>
        /// <param name="description">Connection close cause description.</param>
        /// <param name="exception">Exception that caused close.</param>
        public CloseResult(CloseReason reason, string description, APIException exception = null) {
            // The exception is optional and stays null for a close that had no failing cause, such
            // as a graceful close.
            this.Reason = reason;
            this.Description = description;
            this.Exception = exception;
        }

        public override string ToString() {
            // The null-conditional keeps formatting from throwing when no exception is attached;
            // the field then renders as empty quotes.
            return $"Reason: '{this.Reason}', Description: '{this.Description}', Exception: '{this.Exception?.Message}'";
        }
    }
}
