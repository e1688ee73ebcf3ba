/*
 * Adapts ILogWriter onto the gateway's static Log, LogWarning and LogError functions, always at
 * IpsLogLevel.Trace. The Write* methods build their text with string.Format and hand it to one of
 * those functions, while WriteEntry builds a single line from message, details, component and an
 * optional exception.
 */
using System;
using Veltelio.UnityWebService.Client;
using Veltelio.Utils.CommonStd.Logging;
using static Veltelio.IndoorPositioning.Logging;

namespace Veltelio.IndoorPositioningSystem.Host.Utils
{
   /// <summary>
   /// A local logger useing the IpsGateway core systems
   /// </summary>
    public class IpsConsoleLogger : ILogWriter
    {
        public void WriteDebug(string format, params object[] args)
        {
        }

        public void WriteInfo(string format, params object[] args)
        {
            Log(string.Format(format, args), IpsLogLevel.Trace);
        }

        public void WriteWarning(string format, params object[] args)
        {
            LogWarning(string.Format(format, args), IpsLogLevel.Trace);
        }

        public void WriteError(string format, params object[] args)
        {
            LogError(string.Format(format, args), IpsLogLevel.Trace);
        }

        public void WriteException(Exception ex, string format, params object[] args)
        {
            // The exception text follows the formatted message with no separator, e.g. format
            // "Save failed" yields "Save failedERROR: " followed by the exception's ToString().
            LogError(string.Format(format, args) + $"ERROR: {ex}", IpsLogLevel.Trace);
        }

        public void WriteFatal(string format, params object[] args)
        {
            // Fatal has no separate sink and is logged exactly as WriteError is.
            LogError(string.Format(format, args), IpsLogLevel.Trace);
        }

        /// <summary>
        /// Each level is mapped one step up: Debug goes to Log, Info to LogWarning, Warning to
        /// LogError. Error goes to LogError too, and any other level throws.
        /// </summary>
        public void WriteEntry(LogWriterLevel level, string message, string details, Exception exception, string component)
        {
            // For message "m", details "d", component "c" and no exception this yields "m
            // Details:d Component:c"; with an exception, " ERROR: " plus its text is appended.
            var errorText = $"{message} Details:{details} Component:{component}" + (exception != null ? $" ERROR: {exception}" : "");
            switch (level)
            {
                default:
                    throw new ArgumentOutOfRangeException(nameof(level), level, null);
                case LogWriterLevel.Debug:
                    Log(errorText, IpsLogLevel.Trace);
                    break;
                case LogWriterLevel.Info:
                    LogWarning(errorText, IpsLogLevel.Trace);
                    break;
                case LogWriterLevel.Warning:
                    LogError(errorText, IpsLogLevel.Trace);
                    break;
                case LogWriterLevel.Error:
                    LogError(errorText, IpsLogLevel.Trace);
                    break;
            }
        }
    }
}
