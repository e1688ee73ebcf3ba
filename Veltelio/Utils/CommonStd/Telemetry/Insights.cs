/*
 * Times a scoped operation: each Checkpoint records the time since the previous checkpoint or
 * since construction. Disposing adds the time that remains and calls OnSummary once with the
 * accumulated count and duration. Subclasses override OnSummary to report, and setting DoSend to
 * false suppresses that call.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Veltelio.Utils.CommonStd.Telemetry {
    public abstract class Insights : IDisposable {
        private string _name;
        private bool _isDisposed;
        private int _totalCount;
        private TimeSpan _totalDuration;
        protected readonly List<Entry> Checkpoints = new List<Entry>();
        protected readonly IDictionary<string, double> Metrics = new Dictionary<string, double>();
        protected readonly IDictionary<string, string> Properties = new Dictionary<string, string>();
        /// <summary>
        /// Starts at construction, so the first checkpoint measures from creation.
        /// </summary>
        private readonly Stopwatch _stopwatch = Stopwatch.StartNew();
        private bool _doSend = true;

        protected struct Entry {
            public string CheckpointText;
            public int? Count;
            public TimeSpan Duration;
        }

        protected Insights(string name) {
            _name = name;
        }

        protected Insights(string name, IDictionary<string, string> properties) {
            _name = name;
            // Keeps the caller's dictionary itself, so later SetProperty calls write into it.
            Properties = properties;
        }

        public string Name {
            get => _name;
            set => _name = value;
        }

        public bool DoSend {
            set => _doSend = value;
        }
        
        public void CheckpointIfCountValid(string checkpointText, int? count = null) {
            // A null, zero or negative count records nothing.
            if (count > 0)
                Checkpoint(checkpointText, count);
        }

        public void Checkpoint(string checkpointText, int? count = null) {
            var checkpointDuration = _stopwatch.Elapsed;
            _stopwatch.Restart();
            // A null count adds nothing to the total but stays null in the entry.
            _totalCount += count.GetValueOrDefault();
            _totalDuration += checkpointDuration;
            Checkpoints.Add(new Entry {
                CheckpointText = checkpointText,
                Count = count,
                Duration = checkpointDuration
            });
        }

        public void SetMetric(string name, double value) => Metrics[name] = value;
        public void SetProperty(string name, string value) => Properties[name] = value;
        public void SetProperty(string name, object value) => Properties[name] = value?.ToString();

        public int SetTotalCount(int totalCount) {
            // Replaces the running total; later checkpoints add to the new value.
            this._totalCount = totalCount;
            return totalCount;
        }

        public int GetTotalCount() => _totalCount;

        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public virtual void Dispose(bool disposing) {
            // Repeated Dispose calls return here, so OnSummary runs at most once.
            if (_isDisposed)
                return;
            if (disposing) {
                _totalDuration += _stopwatch.Elapsed;
                if (_doSend)
                    OnSummary(_name, _totalCount, _totalDuration);
                // Cleared only after OnSummary, so subclasses can still read the checkpoints
                // there.
                Checkpoints.Clear();
            }

            _isDisposed = true;
        }
        protected virtual void OnSummary(string name, int totalCount, TimeSpan totalDuration) {
        }
    }
}
