/*
 * Wraps a value with a Changed flag: Set and the one-argument constructor mark it changed, and
 * only an explicit write clears the flag. IsChanged treats a null wrapper as unchanged.
 */
namespace Veltelio.Utils.CommonStd {
    public class TrackChangeProperty<T> {
        public T Value { get; set;}
        public bool Changed { get; set;}
        public TrackChangeProperty() { }
        public TrackChangeProperty(T value) {
            Value = value;
            Changed = true;
        }
        public TrackChangeProperty(T value, bool changed) {
            Value = value;
            Changed = changed;
        }
        public void Set(T newValue) {
            Value = newValue;
            Changed = true;
        }

        public T Get() {
            return Value;
        }
    }
    public static class TrackChangePropertyExtensions {
        public static bool IsChanged<T>(this TrackChangeProperty<T> prop) {
            if (prop == null)
                return false;
            return prop.Changed;
        }
    }
}
