/*
 * Holds the connection settings and their logger. Its HandlePackage changes no state and returns
 * false for every package.
 */
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Core.Subscriptions;
using Belretor.RENTEVAN.Common.Logging;
using Belretor.RENTEVAN.Protocol.Core.Protocol;

namespace Belretor.RENTEVAN.API.Core.IncomingRequests
{
    internal class IncomingRequestController
    {
        private readonly ConnectionSettings _settings;
        private readonly ILogger _logger;

        public IncomingRequestController(ConnectionSettings settings)
        {
            _settings = settings;
            _logger = settings.Log;
        }

        public bool HandlePackage(MessagePackage package)
        {
            return false;
        }
    }
}
