namespace Belretor.RENTEVAN.API.Core.Formatters
{
    /// <summary>
    /// Marks a formatter held by the IFormatterResolver.
    /// </summary>
    public interface IFormatter
    {
    }
}
