/*
 * Kinds of telemetry record; Request is the default value.
 */
namespace Veltelio.SmuxClient.Implementation.Extensions
{
    public enum TelemetryType
    {
        Request,
        Event,
        Trace,
        Dependency,
    }
}
