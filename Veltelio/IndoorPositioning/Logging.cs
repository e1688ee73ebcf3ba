using System;
using Veltelio.UnityWebService.Client;

namespace Veltelio.IndoorPositioning
{
    /// <summary>
    /// The host's log: each line goes to the console with its time and kind, when its level is
    /// within Level (the LOG_LEVEL setting). Callers take Log, LogWarning and LogError as
    /// Veltelio.Log delegates.
    /// </summary>
    public static class Logging
    {
        private static readonly object ConsoleLock = new object();

        public static IpsLogLevel Level { get; set; } = IpsLogLevel.Normal;

        public static readonly Veltelio.Log Log = (message, logLevel) => Write("INFO ", message, logLevel);
        public static readonly Veltelio.Log LogWarning = (message, logLevel) => Write("WARN ", message, logLevel);
        public static readonly Veltelio.Log LogError = (message, logLevel) => Write("ERROR", message, logLevel);

        private static void Write(string kind, string message, IpsLogLevel logLevel)
        {
            if (logLevel > Level)
                return;

            lock (ConsoleLock)
            {
                Console.Out.WriteLine($"{DateTime.UtcNow:yyyy-MM-dd HH:mm:ss.fff} {kind} {message}");
                Console.Out.Flush();
            }
        }
    }
}
