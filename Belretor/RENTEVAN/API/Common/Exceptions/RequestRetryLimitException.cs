namespace Belretor.RENTEVAN.API.Common.Exceptions {
    /// <summary>
    /// Request timed out after reaching retry limit attempting to retry the send the request.
    /// </summary>
    public class RequestRetryLimitException : APIException {
        /// <summary>
        /// Indicates that the request reached the retry limit.
        /// </summary>
        /// <param name="retries">Number of attempts made until reaching the retry limit.</param>
        public RequestRetryLimitException(int retries) : base($"Reached operation retry limit '{retries}'") { }

        /// <summary>
        /// Indicates that the request reached the retry limit.
        /// </summary>
        /// <param name="request">Request attempted to send.</param>
        /// <param name="retries">Number of attempts made until reaching the retry limit.</param>
        public RequestRetryLimitException(string request, int retries) : base($"Request item [{request}] reached retry limit '{retries}'") { }

    }
}
