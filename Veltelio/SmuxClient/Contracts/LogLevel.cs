/*
 * Severity levels for ILogger.Log, each with an explicit fixed numeric value.
 */
namespace Veltelio.SmuxClient.Contracts
{
    public enum LogLevel
    {
        Debug = 0,
        Verbose = 1,
        Normal = 2,
        Warning = 3,
        Error = 4,
        Trace = 5,
        Info = 6
    }
}
