using System;

namespace Belretor.RENTEVAN.Common.Logging
{
    /// <summary>
    /// Discards everything; the connection settings' default logger.
    /// </summary>
    public class NoopLogger : ILogger
    {
        public void Debug(string message) { }
        public void Error(string message, Exception exception = null) { }
        public void Warning(Exception exception) { }
    }
}
