namespace Belretor.RENTEVAN.API.Common.Exceptions {
    /// <summary>
    /// Connection has failed at the time of operation.
    /// </summary>
    public class ConnectionFailedException : APIException {
        /// <summary>
        /// Initializes new instance of <see cref="ConnectionFailedException"/>.
        /// </summary>
        /// <param name="error">Error message.</param>
        public ConnectionFailedException(string error) : base(error) {
        }

        /// <summary>
        /// Initializes new instance of <see cref="ConnectionFailedException"/>.
        /// </summary>
        /// <param name="retries">Number of connect attempts made.</param>
        public ConnectionFailedException(int retries) : base($"Connection failed to establish after reaching retry limit '{retries}'") {
        }
    }
}
