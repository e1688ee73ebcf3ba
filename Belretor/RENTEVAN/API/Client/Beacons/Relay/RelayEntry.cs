using System;
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.Common.Validation;

namespace Belretor.RENTEVAN.API.Client.Beacons.Relay
{
    /// <summary>
    /// Representation of a relay entry.
    /// </summary>
    public class RelayEntry
    {
        public DeviceId RelayId { get; }

        /// <summary>
        /// Identifier of a particular entry.
        /// </summary>
        public ulong RelayEntryIdentifier { get; }

        public RelayEntryType Type { get; }

        /// <summary>
        /// Proximity radius that the relay entry should be applied on (see notes on RSSI in Byte Interface).
        /// If the observed signal is greater or equal to this value, the action provided will be performed.
        /// </summary>
        public sbyte SignalRadius { get; }

        /// <summary>
        /// Indicates whether this particular entry has priority over other entries. 
        /// Relay entries can be distinguished to ones that come from devices, from groups and from positioning groups. 
        /// By default a device that comes from a device has priority over entries from different sources (relay is prioritising accurate proximity). 
        /// This byte allows to tell the relay that a positioning group should have priority over a device entry, 
        /// or that group entry has priority over a position group entry or even device entry, etc. 
        /// The higher priority value wins if multiple relay entries have beacon affect a relay at the same time.
        /// </summary>
        public byte Priority { get; }

        /// <summary>
        /// Specifies how long should relay wait before performing an action after the entry is activated.
        /// Should be zero OR at least half a second.
        /// </summary>             
        public TimeSpan OnEnterRadiusDelay { get; }

        /// <summary>
        /// Specifies which action to perform when the entry is activated.
        /// </summary>
        public RelayState OnEnterRadiusAction { get; }

        /// <summary>
        /// Specifies how long should relay wait before performing an action after the entry is deactivated.
        /// Should be zero OR at least half a second.
        /// </summary>
        public TimeSpan OnLeaveRadiusDelay { get; }

        /// <summary>
        /// Specifies which action to perform when the entry is deactivated.
        /// </summary>
        public RelayState OnLeaveRadiusAction { get; }

        /// <summary>
        /// Only the relay id is validated. The type and both actions are stored unchecked, because
        /// entries are built from data reported back by the relay.
        /// </summary>
        public RelayEntry(DeviceId relayId, ulong relayEntryIdentifier, RelayEntryType type, sbyte signalRadius, byte priority, TimeSpan onEnterRadiusDelay, RelayState onEnterRadiusAction, TimeSpan onLeaveRadiusDelay, RelayState onLeaveRadiusAction)
        {
            Ensure.NotDefault(relayId, nameof(relayId));

            RelayId = relayId;
            RelayEntryIdentifier = relayEntryIdentifier;
            Type = type;
            SignalRadius = signalRadius;
            Priority = priority;
            OnEnterRadiusDelay = onEnterRadiusDelay;
            OnEnterRadiusAction = onEnterRadiusAction;
            OnLeaveRadiusDelay = onLeaveRadiusDelay;
            OnLeaveRadiusAction = onLeaveRadiusAction;
        }
    }
}
