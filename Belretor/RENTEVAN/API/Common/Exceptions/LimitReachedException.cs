namespace Belretor.RENTEVAN.API.Common.Exceptions {
    /// <summary>
    /// Limit has been reached.
    /// </summary>
    public class LimitReachedException : APIException {
        /// <summary>
        /// Initializes new instance of <see cref="LimitReachedException"/>.
        /// </summary>
        /// <param name="message">Exception error message should describe what went wrong when throwing an exception.</param>
        public LimitReachedException(string message) : base(message) {
        }
    }
}
