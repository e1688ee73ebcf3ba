namespace Belretor.RENTEVAN.API.Common.Exceptions {
    /// <summary>
    /// Not authorized.
    /// </summary>
    public class NotAuthorizedException : APIException {
        /// <summary>
        /// Initializes new instance of <see cref="NotAuthorizedException"/>.
        /// </summary>
        public NotAuthorizedException() : base("Authorization error"){
        }
        /// <summary>
        /// Initializes new instance of <see cref="NotAuthorizedException"/>.
        /// </summary>
        /// <param name="message">Exception error message should describe what went wrong when throwing an exception.</param>
        public NotAuthorizedException(string message) : base(message) {
        }
    }
}
