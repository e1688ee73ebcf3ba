/*
 * Holds a Success flag and a Status string, both settable only inside their own assembly.
 */
namespace Veltelio.IndoorPositioning.BelretorClient
{
    public class SetDevicePropertyResponse
    {
        public bool Success { get; internal set; }
        public string Status { get; internal set; }
    }
}
