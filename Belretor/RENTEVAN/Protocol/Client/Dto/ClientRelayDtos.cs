/*
 * Defines the protobuf-net message shapes a client exchanges about relays: reading a relay's entry
 * table, adding and removing single entries, switching a relay's state, and being told that a
 * device activated a relay. Reading entries has a single reply, GetRelayEntriesResult. Adding,
 * removing and setting state each have a *Result reply carrying a Status byte and an Error string.
 * They also have separate success and failure messages that echo the identifiers, with each
 * failure message adding its own Status byte. Every field is readonly and is assigned only by the
 * constructor that takes all of them, so C# code cannot change an instance after it is built. The
 * ProtoMember numbers are the wire tags, so renumbering or reusing one breaks decoding of messages
 * from peers that still use the old numbers.
 */
using ProtoBuf;
using System;

namespace Belretor.RENTEVAN.Protocol.Client.Dto
{
    public static class ClientRelayDtos
    {
        /// <summary>
        /// One row of a relay's entry table, returned inside GetRelayEntriesResult.Entries; its
        /// tags 1–8 and field types match AddRelayEntry one for one, so the two encode identically
        /// and changing one without the other breaks that match.
        /// </summary>
        [ProtoContract]
        public class RelayEntry
        {
            [ProtoMember(1)]
            public readonly ulong RelayId;

            [ProtoMember(2)]
            public readonly ulong RelayEntryIdentifier;

            /// <summary>
            /// sbyte limits the radius to -128..127; a caller holding a wider integer must cast,
            /// and an unchecked cast such as (sbyte)200 wraps to -56.
            /// </summary>
            [ProtoMember(3)]
            public readonly sbyte SignalRadius;

            [ProtoMember(4)]
            public readonly byte Priority;

            /// <summary>
            /// Delay and action come in pairs, one pair for entering the radius (tags 5 and 6) and
            /// one for leaving it (tags 7 and 8); the action codes are raw bytes with no enum
            /// attached, so any value 0–255 passes through unchanged.
            /// </summary>
            [ProtoMember(5)]
            public readonly TimeSpan OnEnterRadiusDelay;

            [ProtoMember(6)]
            public readonly byte OnEnterRadiusAction;

            [ProtoMember(7)]
            public readonly TimeSpan OnLeaveRadiusDelay;

            [ProtoMember(8)]
            public readonly byte OnLeaveRadiusAction;

            /// <summary>
            /// Left empty, so a deserialized instance starts with every field at its default (0,
            /// TimeSpan.Zero), and any tag missing from the received bytes stays at that default.
            /// </summary>
            private RelayEntry()
            { }

            public RelayEntry(ulong relayId, ulong relayEntryIdentifier, sbyte signalRadius, byte priority, TimeSpan onEnterRadiusDelay, byte onEnterRadiusAction, TimeSpan onLeaveRadiusDelay, byte onLeaveRadiusAction)
            {
                RelayId = relayId;
                RelayEntryIdentifier = relayEntryIdentifier;
                SignalRadius = signalRadius;
                Priority = priority;
                OnEnterRadiusDelay = onEnterRadiusDelay;
                OnEnterRadiusAction = onEnterRadiusAction;
                OnLeaveRadiusDelay = onLeaveRadiusDelay;
                OnLeaveRadiusAction = onLeaveRadiusAction;
            }
        }

        [ProtoContract]
        public class GetRelayEntries
        {
            [ProtoMember(1)]
            public readonly ulong RelayId;

            /// <summary>
            /// When RelayEntryIdentifier is null, no tag 2 is written at all, so the receiver sees
            /// only RelayId and the field reads back as null rather than 0.
            /// </summary>
            [ProtoMember(2)]
            public readonly ulong? RelayEntryIdentifier;

            private GetRelayEntries()
            { }

            public GetRelayEntries(ulong relayId, ulong? relayEntryIdentifier)
            {
                RelayId = relayId;
                RelayEntryIdentifier = relayEntryIdentifier;
            }
        }

        [ProtoContract]
        public class GetRelayEntriesResult
        {
            [ProtoMember(1)]
            public readonly ulong RelayId;

            /// <summary>
            /// Entries is a repeated field: an empty array and null both put no elements on the
            /// wire, so a reader may receive null where an empty array was sent.
            /// </summary>
            [ProtoMember(2)]
            public readonly RelayEntry[] Entries;

            [ProtoMember(3)]
            public readonly byte Status;

            /// <summary>
            /// A null Error is omitted from the wire and reads back as null, not as an empty
            /// string.
            /// </summary>
            [ProtoMember(4)]
            public readonly string Error;

            private GetRelayEntriesResult()
            { }

            public GetRelayEntriesResult(ulong relayId, RelayEntry[] entries, byte status, string error)
            {
                RelayId = relayId;
                Entries = entries;
                Status = status;
                Error = error;
            }
        }

        /// <summary>
        /// Carries the same eight values as RelayEntry under the same tags, so a RelayEntry can be
        /// rebuilt from an add request field by field.
        /// </summary>
        [ProtoContract]
        public class AddRelayEntry
        {
            [ProtoMember(1)]
            public readonly ulong RelayId;

            [ProtoMember(2)]
            public readonly ulong RelayEntryIdentifier;

            [ProtoMember(3)]
            public readonly sbyte SignalRadius;

            [ProtoMember(4)]
            public readonly byte Priority;

            [ProtoMember(5)]
            public readonly TimeSpan OnEnterRadiusDelay;

            [ProtoMember(6)]
            public readonly byte OnEnterRadiusAction;

            [ProtoMember(7)]
            public readonly TimeSpan OnLeaveRadiusDelay;

            [ProtoMember(8)]
            public readonly byte OnLeaveRadiusAction;

            private AddRelayEntry()
            { }

            public AddRelayEntry(ulong relayId, ulong relayEntryIdentifier, sbyte signalRadius, byte priority, TimeSpan onEnterRadiusDelay, byte onEnterRadiusAction, TimeSpan onLeaveRadiusDelay, byte onLeaveRadiusAction)
            {
                RelayId = relayId;
                RelayEntryIdentifier = relayEntryIdentifier;
                SignalRadius = signalRadius;
                Priority = priority;
                OnEnterRadiusDelay = onEnterRadiusDelay;
                OnEnterRadiusAction = onEnterRadiusAction;
                OnLeaveRadiusDelay = onLeaveRadiusDelay;
                OnLeaveRadiusAction = onLeaveRadiusAction;
            }
        }

        /// <summary>
        /// Echoes both RelayId and RelayEntryIdentifier, unlike SetRelayStateResult, so a receiver
        /// can pair the reply with the add request it answers.
        /// </summary>
        [ProtoContract]
        public class AddRelayEntryResult
        {
            [ProtoMember(1)]
            public readonly ulong RelayId;

            [ProtoMember(2)]
            public readonly ulong RelayEntryIdentifier;

            [ProtoMember(3)]
            public readonly byte Status;

            [ProtoMember(4)]
            public readonly string Error;

            private AddRelayEntryResult()
            { }

            public AddRelayEntryResult(ulong relayId, ulong relayEntryIdentifier, byte status, string error)
            {
                RelayId = relayId;
                RelayEntryIdentifier = relayEntryIdentifier;
                Status = status;
                Error = error;
            }
        }

        [ProtoContract]
        public class RelayEntryAdded
        {
            [ProtoMember(1)]
            public readonly ulong RelayId;

            [ProtoMember(2)]
            public readonly ulong RelayEntryIdentifier;

            private RelayEntryAdded()
            { }

            public RelayEntryAdded(ulong relayId, ulong relayEntryIdentifier)
            {
                RelayId = relayId;
                RelayEntryIdentifier = relayEntryIdentifier;
            }
        }

        [ProtoContract]
        public class RelayEntryAddFailed
        {
            [ProtoMember(1)]
            public readonly ulong RelayId;

            [ProtoMember(2)]
            public readonly ulong RelayEntryIdentifier;

            [ProtoMember(3)]
            public readonly byte Status;

            /// <summary>
            /// Unlike its sibling messages, this parameterless constructor is public, so any code
            /// can also create an instance with RelayId, RelayEntryIdentifier and Status all 0.
            /// </summary>
            public RelayEntryAddFailed()
            { }

            public RelayEntryAddFailed(ulong relayId, ulong relayEntryIdentifier, byte status)
            {
                RelayId = relayId;
                RelayEntryIdentifier = relayEntryIdentifier;
                Status = status;
            }
        }

        /// <summary>
        /// Removal names the entry by the same RelayId and RelayEntryIdentifier pair used when
        /// adding it, and every removal reply below echoes that pair.
        /// </summary>
        [ProtoContract]
        public class RemoveRelayEntry
        {
            [ProtoMember(1)]
            public readonly ulong RelayId;

            [ProtoMember(2)]
            public readonly ulong RelayEntryIdentifier;

            private RemoveRelayEntry()
            { }

            public RemoveRelayEntry(ulong relayId, ulong relayEntryIdentifier)
            {
                RelayId = relayId;
                RelayEntryIdentifier = relayEntryIdentifier;
            }
        }

        [ProtoContract]
        public class RemoveRelayEntryResult
        {
            [ProtoMember(1)]
            public readonly ulong RelayId;

            [ProtoMember(2)]
            public readonly ulong RelayEntryIdentifier;

            [ProtoMember(3)]
            public readonly byte Status;

            [ProtoMember(4)]
            public readonly string Error;

            private RemoveRelayEntryResult()
            { }

            public RemoveRelayEntryResult(ulong relayId, ulong relayEntryIdentifier, byte status, string error)
            {
                RelayId = relayId;
                RelayEntryIdentifier = relayEntryIdentifier;
                Status = status;
                Error = error;
            }
        }

        [ProtoContract]
        public class RelayEntryRemoved
        {
            [ProtoMember(1)]
            public readonly ulong RelayId;

            [ProtoMember(2)]
            public readonly ulong RelayEntryIdentifier;

            private RelayEntryRemoved()
            { }

            public RelayEntryRemoved(ulong relayId, ulong relayEntryIdentifier)
            {
                RelayId = relayId;
                RelayEntryIdentifier = relayEntryIdentifier;
            }
        }

        /// <summary>
        /// Carries a Status byte but no Error string, unlike RemoveRelayEntryResult.
        /// </summary>
        [ProtoContract]
        public class RelayEntryRemoveFailed
        {
            [ProtoMember(1)]
            public readonly ulong RelayId;

            [ProtoMember(2)]
            public readonly ulong RelayEntryIdentifier;

            [ProtoMember(3)]
            public readonly byte Status;

            private RelayEntryRemoveFailed()
            { }

            public RelayEntryRemoveFailed(ulong relayId, ulong relayEntryIdentifier, byte status)
            {
                RelayId = relayId;
                RelayEntryIdentifier = relayEntryIdentifier;
                Status = status;
            }
        }

        /// <summary>
        /// State is a raw byte, so any value 0–255 can be requested; the success and failure
        /// messages repeat it next to RelayId.
        /// </summary>
        [ProtoContract]
        public class SetRelayState
        {
            [ProtoMember(1)]
            public readonly ulong RelayId;

            [ProtoMember(2)]
            public readonly byte State;

            private SetRelayState()
            { }

            public SetRelayState(ulong relayId, byte state)
            {
                RelayId = relayId;
                State = state;
            }
        }

        /// <summary>
        /// Holds no RelayId or State, so nothing inside the message ties it to the SetRelayState
        /// request it answers.
        /// </summary>
        [ProtoContract]
        public class SetRelayStateResult
        {
            [ProtoMember(1)]
            public readonly byte Status;

            [ProtoMember(2)]
            public readonly string Error;

            private SetRelayStateResult()
            { }

            public SetRelayStateResult(byte status, string error)
            {
                Status = status;
                Error = error;
            }
        }

        [ProtoContract]
        public class SetRelayStateSucceed
        {
            [ProtoMember(1)]
            public readonly ulong RelayId;

            [ProtoMember(2)]
            public readonly byte State;

            private SetRelayStateSucceed()
            { }

            public SetRelayStateSucceed(ulong relayId, byte state)
            {
                RelayId = relayId;
                State = state;
            }
        }

        [ProtoContract]
        public class SetRelayStateFailed
        {
            [ProtoMember(1)]
            public readonly ulong RelayId;

            [ProtoMember(2)]
            public readonly byte State;

            /// <summary>
            /// State and Status are both bytes, so the compiler will not catch them being passed in
            /// swapped order to the constructor (relayId, state, status).
            /// </summary>
            [ProtoMember(3)]
            public readonly byte Status;

            private SetRelayStateFailed()
            { }

            public SetRelayStateFailed(ulong relayId, byte state, byte status)
            {
                RelayId = relayId;
                State = state;
                Status= status;
            }
        }

        /// <summary>
        /// Names both the relay and the device; ObservedRssi shares the sbyte type with
        /// RelayEntry.SignalRadius, so both hold -128..127.
        /// </summary>
        [ProtoContract]
        public class RelayActivated
        {
            [ProtoMember(1)]
            public readonly ulong RelayId;

            [ProtoMember(2)]
            public readonly ulong DeviceId;

            [ProtoMember(3)]
            public readonly sbyte ObservedRssi;

            private RelayActivated()
            { }

            public RelayActivated(ulong relayId, ulong deviceId, sbyte observedRssi)
            {
                RelayId = relayId;
                DeviceId = deviceId;
                ObservedRssi = observedRssi;
            }
        }
    }
}
