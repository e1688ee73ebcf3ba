namespace Belretor.RENTEVAN.API.Common.Exceptions {
    /// <summary>
    /// Request has timed out waiting for the response.
    /// </summary>
    public class RequestTimeoutException : APIException {
        /// <summary>
        /// Initializes new instance of <see cref="RequestTimeoutException"/>.
        /// </summary>
        /// <param name="message">Exception error message should describe what went wrong when throwing an exception.</param>
        public RequestTimeoutException(string message) : base(message) {
        }
    }
}
