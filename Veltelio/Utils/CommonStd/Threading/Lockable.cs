/*
 * A plain holder for a public Value field; the class itself does no locking.
 */
namespace Veltelio.Utils.CommonStd.Threading {
    public class Lockable<T> {
        public T Value;
        public Lockable() {}
        public Lockable(T initialValue) {
            Value = initialValue;
        }
    }
}
