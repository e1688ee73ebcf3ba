/*
 * Trace severities from least, Verbose, to most severe, Critical.
 */
namespace Veltelio.SmuxClient.Implementation.Extensions
{
    public enum TraceSeverityLevel
    {
        Verbose,
        Information,
        Warning,
        Error,
        Critical,
    }
}
