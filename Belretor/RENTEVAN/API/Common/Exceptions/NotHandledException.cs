namespace Belretor.RENTEVAN.API.Common.Exceptions {
    /// <summary>
    /// Encountered unhandled exception at the time of operation.
    /// </summary>
    public class NotHandledException : APIException {
        /// <summary>
        /// Initializes new instance of <see cref="NotHandledException"/>.
        /// </summary>
        /// <param name="message">Exception error message should describe what went wrong when throwing an exception.</param>
        public NotHandledException(string message) : base(message) {
        }
    }
}
