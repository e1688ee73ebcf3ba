namespace Belretor.RENTEVAN.API.Common {
    /// <summary>
    /// Successful connect result on connected connection.
    /// </summary>
    public class ConnectResult {
        /// <summary>
        /// Initializes new instance of <see cref="ConnectResult"/>.
        /// </summary>
        /// <param name="serverVersion">Server version.</param>
        public ConnectResult(string serverVersion) {
            // Stored as given with no checks; null is accepted.
            this.ServerVersion = serverVersion;
        }

        /// <summary>
        /// Gets server version to which connection was established.
        /// </summary>
        public string ServerVersion { get; }
    }
}
