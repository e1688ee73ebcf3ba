/*
 * Plain data holder for one relay entry. It stores a ulong identifier and a type, the relay state
 * and delay applied on entering and on leaving, a signal radius, a priority and the relay's Id,
 * with no logic.
 */
using System;

namespace Veltelio.IndoorPositioning.BelretorClient
{
    public class RelayEntry
    {
        public ulong RelayEntryIdentifier { get; set; }
        public RelayEntryType Type { get; set; }
        public RelayState OnEnterRadiusAction { get; set; }
        public TimeSpan OnEnterRadiusDelay { get; set; }
        public RelayState OnLeaveRadiusAction { get; set; }
        public TimeSpan OnLeaveRadiusDelay { get; set; }
        public int SignalRadius { get; set; }
        public int Priority { get; set; }
        public string RelayId { get; set; }
    }
}
