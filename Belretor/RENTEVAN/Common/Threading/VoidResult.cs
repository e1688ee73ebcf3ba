namespace Belretor.RENTEVAN.Common.Threading
{
    /// <summary>
    /// Result type of completions that carry no value.
    /// </summary>
    public struct VoidResult
    {
    }
}
