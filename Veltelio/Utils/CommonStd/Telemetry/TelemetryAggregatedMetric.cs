namespace Veltelio.Utils.CommonStd.Telemetry
{
    /// <summary>
    /// Immutable name and value pair; values are built fresh for each writer.
    /// </summary>
    public class TelemetryAggregatedMetric
    {
        public TelemetryAggregatedMetric(string name, double value)
        {
            Name = name;
            Value = value;
        }

        /// <summary>
        /// Gets the name.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Gets the value of the metric.
        /// </summary>
        public double Value { get; }
    }
}
