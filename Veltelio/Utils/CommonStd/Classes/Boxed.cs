/*
 * Holds one mutable value by reference; HasValue is true when it is non-null.
 */
namespace Veltelio.Utils.CommonStd.Classes
{
    public class Boxed<T>
    {
        public T Value;
        public Boxed(T value) { Value = value; }
        public Boxed() { Value = default(T); }
        public bool HasValue => Value != null;
    }
}
