namespace Belretor.RENTEVAN.API.Common.Exceptions {
    /// <summary>
    /// Connection is not connected at the time of operation.
    /// </summary>
    public class NotConnectedException : APIException {
        /// <summary>
        /// Initializes new instance of <see cref="NotConnectedException"/>.
        /// </summary>
        /// <param name="message">Exception error message should describe what went wrong when throwing an exception.</param>
        public NotConnectedException(string message) : base(message) {
        }
    }
}
