/*
 * Logs each outgoing package at debug level with the connection id, message id, correlation id and
 * size, then forwards it to the next step. Ping and Pong are skipped unless HeartbeatLogging is
 * on, which keeps periodic heartbeat traffic out of the log.
 */
using System;
using Belretor.RENTEVAN.API.Core.Connection;
using Belretor.RENTEVAN.API.Core.Connection.Commands;
using Belretor.RENTEVAN.Common.Logging;
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Protocol;
using Belretor.RENTEVAN.Protocol.Core.Protocol;

namespace Belretor.RENTEVAN.API.Core.PackageHandling {
    internal class SentPackageLogger : IPackageHandler {
        private readonly IConnectionAdapter _connection;
        private readonly ConnectionSettings _settings;
        private readonly ILogger _logger;
        
        
        /// <summary>
        /// The Settings object and its logger are captured once here, not looked up on each
        /// package.
        /// </summary>
        public SentPackageLogger(IConnectionAdapter connection) {
            _connection = connection;
            _settings = _connection.Settings;
            _logger = _settings.Log;
        }

        public void HandlePackage(MessagePackage package, Action<MessagePackage> next) {
            if (!_settings.HeartbeatLogging &&
                (package.MessageId == (ushort) ProtocolMessageType.Ping
                 || package.MessageId == (ushort) ProtocolMessageType.Pong)) {
                // Heartbeats still continue down the chain, so skipping the log never blocks
                // sending.
                next(package);
                return;
            }

            _logger.Debug($"Sending package. Connection Id: '{_connection.Id:D}', Message Type: '{package.MessageId}', " +
                          $"Correlation Id: '{package.CorrelationId:D}', Package length: '{package.GetSize()}'");

            next(package);
        }
    }
}
