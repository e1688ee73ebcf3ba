/*
 * Holds a single settable boolean, Raised, with no other state or behavior.
 */
namespace Veltelio.IndoorPositioning.BelretorClient
{
    public class Alarm
    {
        public bool Raised { get; set; }
    }
}
