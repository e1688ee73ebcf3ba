using System.Threading;

namespace Veltelio.Utils.CommonStd.Threading {
    public class Toggle {
        private int _value;

        public Toggle() {
            _value = 0;
        }

        public Toggle(bool value) {
            Set(value);
        }

        /// <summary>
        /// Returns true only when the stored value actually changed.
        /// </summary>
        public bool Set(bool value) {
            var toggle = value ? 1 : 0;
            // Swap; will return original value
            return Interlocked.Exchange(ref _value, toggle) != toggle; // Indicate whether we changed it
        }

        /// <summary>
        /// Turns the toggle on; true only for the caller that turned it on.
        /// </summary>
        public bool Set() => Set(true);

        public bool Value => _value != 0;
    }
}
