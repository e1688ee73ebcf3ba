namespace Belretor.RENTEVAN.API.Common.Exceptions {
    /// <summary>
    /// Request was deemed invalid. This is usually the result of internal API problems.
    /// </summary>
    public class BadRequestException : APIException {
        /// <summary>
        /// Initializes new instance of <see cref="BadRequestException"/>.
        /// </summary>
        /// <param name="message">Exception error message should describe what went wrong when throwing an exception.</param>
        public BadRequestException(string message) : base(message) {
        }
        /// <summary>
        /// Initializes new instance of <see cref="BadRequestException"/>.
        /// </summary>
        /// <param name="message">Exception error message should describe what went wrong when throwing an exception.</param>
        /// <param name="innerException">Exception that caused this exception to be thrown</param>
        public BadRequestException(string message, APIException innerException) : base(message, innerException) {
        }
    }
}
