/*
 * Logging sink contract: one method per severity takes a format string and arguments,
 * WriteException adds the exception, and WriteEntry takes level, message, details, exception and
 * component explicitly. LogWriterLevel values increase from Debug to Fatal.
 */
using System;

namespace Veltelio.Utils.CommonStd.Logging
{
    public interface ILogWriter
    {
        void WriteDebug(string format, params object[] args);

        void WriteInfo(string format, params object[] args);

        void WriteWarning(string format, params object[] args);

        void WriteError(string format, params object[] args);

        void WriteException(Exception ex, string format, params object[] args);

        void WriteFatal(string format, params object[] args);

        void WriteEntry(LogWriterLevel level, string message, string details, Exception exception, string component);
    }

    public enum LogWriterLevel
    {
        Debug,
        Info,
        Warning,
        Error,
        Fatal
    }
}
