/*
 * Trace telemetry with an optional severity: SeverityLevel values ascend from Verbose to Critical,
 * and a null level means none was given.
 */
using System.Runtime.CompilerServices;

namespace Veltelio.Utils.CommonStd.Telemetry
{
    public enum SeverityLevel
    {
        Verbose,
        Information,
        Warning,
        Error,
        Critical
    }

    public partial class TelemetryTrace
    {
        public SeverityLevel? Level { get; protected set; }

        public TelemetryTrace(string message, SeverityLevel? level)
        {
            this.Message = message;
            this.Level = level;
        }
    }
}
