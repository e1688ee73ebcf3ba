namespace Veltelio.Utils.CommonStd.Telemetry
{
    /// <summary>
    /// Named event with optional string properties; all its members stand in TelemetryEvent.cs.
    /// </summary>
    public partial class TelemetryEvent
    {
    }
}
