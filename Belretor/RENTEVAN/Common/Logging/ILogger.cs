/*
 * Logging contract with debug text, error text with an optional exception, and exception-only
 * warnings.
 */
using System;

namespace Belretor.RENTEVAN.Common.Logging
{
    public interface ILogger
    {
        void Debug(string message);
        void Error(string message, Exception exception = null);
        void Warning(Exception exception);
    }
}
