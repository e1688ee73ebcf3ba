/*
 * Holds one settable boolean, Priority, with no other state or behavior.
 */
namespace Veltelio.IndoorPositioning.BelretorClient
{
    public class DevicePriority
    {
        public bool Priority { get; set; }
    }
}
