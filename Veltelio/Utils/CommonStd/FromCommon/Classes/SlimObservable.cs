/*
 * Holds a value and raises Changed with the new value on every assignment, including one that
 * equals the current value.
 */
namespace Veltelio.Utils.CommonStd.FromCommon.Classes
{
  public class SlimObservable<T>
  {
    private T _value;

    public T Value
    {
      get { return _value; }
      set
      {
        _value = value;
        Changed?.Invoke(value);
      }
    }

    public delegate void ChangedHandler(T value);

    public event ChangedHandler Changed;

    public override string ToString()
    {
      return Value.ToString();
    }
  }
}
