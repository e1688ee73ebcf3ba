namespace Belretor.RENTEVAN.API.Common.Exceptions {
    /// <summary>
    /// Connection was closed at the time of operation.
    /// </summary>
    public class ConnectionClosedException : APIException {
        /// <summary>
        /// Gets connection close result.
        /// </summary>
        public CloseResult CloseResult { get; }

        /// <summary>
        /// Initializes new instance of <see cref="ConnectionClosedException"/>.
        /// </summary>
        /// <param name="closeResult">Connection close result.</param>
        public ConnectionClosedException(CloseResult closeResult) : base($"Connection was closed. {closeResult}") {
            // The message embeds the CloseResult text, which includes the reason, the description
            // and any inner exception message.
            this.CloseResult = closeResult;
        }

        /// <summary>
        /// Initializes new instance of <see cref="ConnectionClosedException"/>.
        /// </summary>
        /// <param name="closeResult">Connection close result.</param>
        /// <param name="innerException">Exception that caused this exception to be thrown</param>
        public ConnectionClosedException(CloseResult closeResult, APIException innerException) : base($"Connection was closed. {closeResult}", innerException) {
            // The inner exception is passed to the base separately from CloseResult.Exception, so
            // the two may differ.
            this.CloseResult = closeResult;
        }
    }
}
