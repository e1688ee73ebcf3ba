namespace Belretor.RENTEVAN.API.Common.Exceptions {
    /// <summary>
    /// Formatter for the target message type was not found.
    /// </summary>
    public class FormatterNotFoundException : APIException {
        /// <summary>
        /// Initializes new instance of <see cref="FormatterNotFoundException"/>.
        /// </summary>
        /// <param name="message">Exception error message should describe what went wrong when throwing an exception.</param>
        public FormatterNotFoundException(string message) : base(message) {
        }
    }
}
