namespace Veltelio.Utils.CommonStd.Telemetry
{
    /// <summary>
    /// Sink for the telemetry types below; each call writes one item.
    /// </summary>
    public interface ITelemetryWriter
    {
        /// <summary>
        /// Writes telemetry event
        /// </summary>
        void WriteEvent(TelemetryEvent telemetryEvent);


        /// <summary>
        /// Writes dependency from this to an external component.
        /// </summary>
        void WriteDependency(TelemetryDependency telemetryDependency);

        /// <summary>
        /// Writes a telemetry request.
        /// Usually this is the response from an http request or a job/task.
        /// </summary>
        void WriteRequest(TelemetryRequest telemetryRequest);


        /// <summary>
        /// Writes a telemetry metric.
        /// Typically measurements
        /// </summary>
        void WriteMetric(TelemetryMetric telemetryMetric);

        /// <summary>
        /// Writes a telemetry metric.
        /// Typically measurements
        /// </summary>
        void WriteAggregatedMetric(TelemetryAggregatedMetric telemetryMetric);

        /// <summary>
        /// Writes telemetry trace.
        /// Typically used to log debug messages, process flow and other diagnostical stuff.
        /// </summary>
        void WriteTrace(TelemetryTrace telemetryTrace);

        /// <summary>
        /// Writes telemetry pageview.
        /// </summary>
        void WritePageView(TelemetryPageView telemetryPageView);
    }
}
