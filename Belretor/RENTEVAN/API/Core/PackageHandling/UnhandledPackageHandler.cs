/*
 * Logs at debug level the message id and correlation id of any package that reaches it, and never
 * calls next, so the chain ends here; placed last, it records packages that no earlier handler
 * consumed.
 */
using System;
using Belretor.RENTEVAN.API.Core.Connection;
using Belretor.RENTEVAN.Common.Logging;
using Belretor.RENTEVAN.Protocol.Core.Protocol;

namespace Belretor.RENTEVAN.API.Core.PackageHandling {
    internal class UnhandledPackageHandler : IPackageHandler {
        private readonly IConnectionAdapter _connection;
        private readonly ILogger _logger;

        public UnhandledPackageHandler(IConnectionAdapter connection) {
            _connection = connection;
            _logger = _connection.Settings.Log;
        }

        public void HandlePackage(MessagePackage package, Action<MessagePackage> next) {
            _logger.Debug($"Received package was not handled. Message Type: '{package.MessageId}', " +
                          $"Correlation Id: '{package.CorrelationId:D}'.");
        }
    }
}
