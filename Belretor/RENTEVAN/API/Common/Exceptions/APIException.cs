using System;

namespace Belretor.RENTEVAN.API.Common.Exceptions {
    /// <summary>
    /// Base API exception.
    /// </summary>
    public class APIException : Exception {
        /// <summary>
        /// Initializes new instance of <see cref="APIException"/>.
        /// </summary>
        /// <param name="message">Exception error message should describe what went wrong when throwing an exception.</param>
        public APIException(string message) : base(message) { }

        /// <summary>
        /// Initializes new instance of <see cref="APIException"/>.
        /// </summary>
        /// <param name="message">Exception error message should describe what went wrong when throwing an exception.</param>
        /// <param name="innerException">Exception that caused this exception to be thrown</param>
        public APIException(string message, Exception innerException) : base(message, innerException) { }
    }    
}
