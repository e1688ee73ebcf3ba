/*
 * Fluent builder: each With method stores one value in a field and returns the same builder, so
 * calls chain in any order. Build makes a fresh DefaultFormatterResolver, lets the configured
 * action fill it, and passes it with the stored values to a new CoreConnection.
 */
using System;
using System.Net;
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Authentication;
using Belretor.RENTEVAN.API.Core.Formatters;
using Belretor.RENTEVAN.Common.Validation;

namespace Belretor.RENTEVAN.API.Core.Connection
{
    /// <summary>
    /// Collects what a connection needs and builds it. Id, settings and version have defaults
    /// (new id, ConnectionSettings.Default, no version); a null token connects without one.
    /// </summary>
    public class ConnectionBuilder
    {
        private readonly IPEndPoint _endPoint;
        /// <summary>
        /// The id is drawn once per builder, so calling Build twice without WithId gives both
        /// connections the same id.
        /// </summary>
        private Guid _id = Guid.NewGuid();
        private IAuthenticationToken _authenticationToken;
        private ConnectionSettings _settings = ConnectionSettings.Default;
        private Action<IFormatterResolver> _configureFormatters;
        private string _version;

        public ConnectionBuilder(IPEndPoint endPoint)
        {
            Ensure.NotNull(endPoint, nameof(endPoint));
            _endPoint = endPoint;
        }

        public ConnectionBuilder WithId(Guid id)
        {
            // Ensure.NotEmptyGuid checks the id before it replaces the generated one.
            Ensure.NotEmptyGuid(id, nameof(id));
            _id = id;
            return this;
        }

        public ConnectionBuilder WithAuthentication(IAuthenticationToken authenticationToken)
        {
            _authenticationToken = authenticationToken;
            return this;
        }

        public ConnectionBuilder WithSettings(ConnectionSettings settings)
        {
            Ensure.NotNull(settings, nameof(settings));
            _settings = settings;
            return this;
        }

        /// <summary>
        /// The action registers the formatters on the new connection's own resolver.
        /// </summary>
        public ConnectionBuilder WithFormatterResolver(Action<IFormatterResolver> configureFormatters)
        {
            _configureFormatters = configureFormatters;
            return this;
        }

        public ConnectionBuilder WithVersion(string version)
        {
            _version = version;
            return this;
        }

        public IBackendConnection Build()
        {
            // Each Build gets its own resolver. With no action, the resolver stays as constructed,
            // and any call whose formatter resolves to null fails with FormatterNotFoundException.
            var resolver = new DefaultFormatterResolver();
            _configureFormatters?.Invoke(resolver);

            return new CoreConnection(_id, _endPoint, _authenticationToken, _settings, resolver, _version);
        }
    }
}
