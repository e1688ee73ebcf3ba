using Belretor.RENTEVAN.Common;

namespace Belretor.RENTEVAN.API.Common.Messaging {
    /// <summary>
    /// Base class for API messages - commands, requests, responses. Used to ensure implementation of IMetadataHolder
    /// </summary>
    public class ApiMessageBase : IMetadataHolder {
        // metadata co-allocated with base message
        private Metadata _metadata;

        /// <summary>
        /// Initializes new instance of <see cref="ApiMessageBase"/>.
        /// </summary>
        /// <param name="metadata">Metadata instance to be assigned</param>
        public ApiMessageBase(Metadata metadata) {
            // Metadata may be null; the parameterless constructor leaves it null until the setter
            // assigns it.
            this._metadata = metadata;
        }

        /// <summary>
        /// Initializes new instance of <see cref="ApiMessageBase"/>.
        /// </summary>
        public ApiMessageBase() { }

        /// <summary>
        /// Gets metadata associated with this message, for logging purposes.
        /// </summary>
        public Metadata Metadata {
            // Holds only a reference to the metadata, so it is not copied.
            get { return this._metadata; }
            set { this._metadata = value; }
        }
    }
}
