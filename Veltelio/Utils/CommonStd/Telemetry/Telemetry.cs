/*
 * Sends each telemetry item to every writer registered through Init, in registration order, from
 * one process-wide list. Each kind of item has an overload that takes the finished object and
 * loops over the writers. Convenience overloads build that object from their parameters and
 * forward it. Items reported before a writer is registered are not replayed to it, and when no
 * writers are registered every call does nothing.
 */
using Veltelio.Utils.CommonStd.Logging;
using System;
using System.Collections.Generic;

namespace Veltelio.Utils.CommonStd.Telemetry
{
    public static class Telemetry
    {
        #region Events

        public delegate void DependencyWrittenHandler(TelemetryDependency telemetryDependency);

        public delegate void EventWrittenHandler(TelemetryEvent telemetryEvent);

        public delegate void MetricWrittenHandler(TelemetryMetric telemetryEvent);

        public delegate void PageViewWrittenHandler(TelemetryPageView telemetryPageView);

        public delegate void RequestWrittenHandler(TelemetryRequest telemetryRequest);

        public delegate void TraceWrittenHandler(TelemetryTrace telemetryTrace);

        /// <summary>
        /// Shared by all callers. Entries are only added, never removed, and a writer added twice
        /// receives every item twice.
        /// </summary>
        private static readonly IList<ITelemetryWriter> TelemetryWriters = new List<ITelemetryWriter>();

        public static void Init(ITelemetryWriter writer)
        {
            // A null writer is ignored rather than stored.
            if (writer != null)
            {
                TelemetryWriters.Add(writer);
            }
        }

        public static void Event(TelemetryEvent telemetryEvent)
        {
            // An exception from a writer propagates to the caller, and the writers after it do not
            // receive this item.
            foreach (var telemetryWriter in TelemetryWriters)
            {
                telemetryWriter.WriteEvent(telemetryEvent);
            }
        }

        public static void Event(
            string name,
            IDictionary<string, string> properties = null,
            IDictionary<string, double> metrics = null,
            DateTimeOffset? timestamp = null)
        {
            // The object initializer runs after the property defaults. Passing null properties or
            // metrics therefore leaves them null instead of the empty dictionaries that a new
            // TelemetryEvent starts with.
            Event(new TelemetryEvent()
            {
                Name = name,
                Properties = properties,
                Metrics = metrics,
                Timestamp = timestamp
            });
        }

        public static void Metric(TelemetryMetric telemetryMetric)
        {
            foreach (var telemetryWriter in TelemetryWriters)
            {
                telemetryWriter.WriteMetric(telemetryMetric);
            }
        }

        public static void Metric(string name, double value, IDictionary<string, string> properties = null)
        {
            // As with Event, null properties overwrite the default empty dictionary.
            Metric(new TelemetryMetric()
            {
                Name = name,
                Value = value,
                Properties = properties
            });
        }

        public static void AggregatedMetric(string name, double value)
        {
            foreach (var telemetryWriter in TelemetryWriters)
            {
                // A separate TelemetryAggregatedMetric is created for each writer, so writers
                // never share one instance.
                telemetryWriter.WriteAggregatedMetric(new TelemetryAggregatedMetric(name, value));
            }
        }

        public static void Trace(TelemetryTrace telemetryTrace)
        {
            foreach (var telemetryWriter in TelemetryWriters)
            {
                telemetryWriter.WriteTrace(telemetryTrace);
            }
        }

        public static void Trace(
            string message,
            LogWriterLevel severityLevel,
            IDictionary<string, string> properties = null,
            string details = null,
            DateTimeOffset? timestamp = null)

        {
            var trace = new TelemetryTrace()
            {
                Message = message,
                SeverityLevel = severityLevel,
                Properties = properties,
                Timestamp = timestamp
            };
            // Details is stored in Properties under the key "Details" and replaces any value
            // already there. If the caller passed a dictionary, that same dictionary gains the
            // key; otherwise a new dictionary is created.
            if (!string.IsNullOrEmpty(details))
            {
                if (trace.Properties == null) { trace.Properties = new Dictionary<string, string>(); }
                trace.Properties["Details"] = details;
            }

            Trace(trace);
        }

        /// <summary>
        /// Trace that calls an external service, a database or any other third party external dependency
        /// </summary>
        /// <param name="telemetryDependency"></param>
        public static void Dependency(TelemetryDependency telemetryDependency)
        {
            foreach (var telemetryWriter in TelemetryWriters)
            {
                telemetryWriter.WriteDependency(telemetryDependency);
            }
        }

        public static void Dependency(
            string name,
            TimeSpan duration,
            bool success,
            string resultCode,
            DependencyType type,
            string target,
            string data = null,
            IDictionary<string, string> properties = null,
            IDictionary<string, double> metrics = null,
            DateTimeOffset? timestamp = null)
        {
            // Null data, properties, metrics and timestamp are passed through as null and override
            // the object's defaults.
            Dependency(new TelemetryDependency()
            {
                Name = name,
                Duration = duration,
                Success = success,
                ResultCode = resultCode,
                Type = type,
                Target = target,
                Data = data,
                Properties = properties,
                Metrics = metrics,
                Timestamp = timestamp
            });
        }

        public static void Request(TelemetryRequest telemetryRequest)
        {
            // Every writer receives the same instance, so a writer that changes it affects the
            // writers after it.
            foreach (var telemetryWriter in TelemetryWriters)
            {
                telemetryWriter.WriteRequest(telemetryRequest);
            }
        }

        public static void Request(
            string name,
            TimeSpan duration,
            bool success,
            string responseCode,
            IDictionary<string, string> properties = null,
            DateTimeOffset? timestamp = null,
            Uri url = null)
        {
            // Url and timestamp stay null unless given. Success is taken as passed and is not
            // derived from responseCode.
            Request(new TelemetryRequest()
            {
                Name = name,
                Duration = duration,
                Properties = properties,
                ResponseCode = responseCode,
                Success = success,
                Timestamp = timestamp,
                Url = url
            });
        }

        public static void PageView(TelemetryPageView telemetryPageView)
        {
            foreach (var telemetryWriter in TelemetryWriters)
            {
                telemetryWriter.WritePageView(telemetryPageView);
            }
        }

        #endregion
    }
}
