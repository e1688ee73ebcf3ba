/*
 * Holds two subscription counters; Count starts at one.
 */
namespace Veltelio.IndoorPositioning.Telnet
{
    public class TelnetSubscription
    {
        public int Count { get; set; } = 1;
        public int AutomaticUnsubscribeCount {get; set;}
    }
}
