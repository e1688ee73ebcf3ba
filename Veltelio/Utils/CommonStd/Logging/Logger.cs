using System;

namespace Veltelio.Utils.CommonStd.Logging
{
    /// <summary>
    /// Static front end for an ILogWriter. Until Init is called with a writer, every call is
    /// silently dropped.
    /// </summary>
    public static class Logger
    {
        /// <summary>
        /// Not synchronized; Init is expected to run at startup before concurrent logging.
        /// </summary>
        static ILogWriter _logWriter;

        /// <summary>
        ///     Initializes logger
        /// </summary>
        public static void Init(ILogWriter writer)
        {
            _logWriter = writer;
        }

        /// <summary>
        ///     Logs debug message with given format and values
        /// </summary>
        public static void Debug(string format, params object[] args)
        {
            _logWriter?.WriteDebug(format, args);
        }

        /// <summary>
        ///     Logs info message with given format and values
        /// </summary>
        public static void Info(string format, params object[] args)
        {
            _logWriter?.WriteInfo(format, args);
        }

        /// <summary>
        ///     Logs warning message with given format and values
        /// </summary>
        public static void Warning(string format, params object[] args)
        {
            _logWriter?.WriteWarning(format, args);
        }

        /// <summary>
        ///     Logs error message with given format and values
        /// </summary>
        public static void Error(string format, params object[] args)
        {
            _logWriter?.WriteError(format, args);
        }

        /// <summary>
        ///     Logs exception message with given format and values
        /// </summary>
        public static void Exception(Exception ex, string format, params object[] args)
        {
            _logWriter?.WriteException(ex, format, args);
        }

        /// <summary>
        ///     Logs fatal error message with given format and values
        /// </summary>
        public static void Fatal(string format, params object[] args)
        {
            _logWriter?.WriteFatal(format, args);
        }

        /// <summary>
        /// Write log entry directly.
        /// </summary>
        public static void Extended(LogWriterLevel level, string message, string details, Exception exception = null,
            string component = null)
        {
            _logWriter?.WriteEntry(level, message, details, exception, component);
        }
    }
}
