namespace Belretor.RENTEVAN.API.Common.Exceptions {
    /// <summary>
    /// Indicates that the connection queue is full.
    /// </summary>
    public class QueueFullException : APIException {
        /// <summary>
        /// Initializes new instance of <see cref="QueueFullException"/>.
        /// </summary>
        /// <param name="message">Exception error message should describe what went wrong when throwing an exception.</param>
        public QueueFullException(string message) : base(message) {
        }        
        /// <summary>
        /// Initializes new instance of <see cref="QueueFullException"/>.
        /// </summary>
        /// <param name="message">Exception error message should describe what went wrong when throwing an exception.</param>
        /// <param name="innerException">Exception that caused this exception to be thrown</param>
        public QueueFullException(string message, APIException innerException) : base(message, innerException) {
        }
    }
}
