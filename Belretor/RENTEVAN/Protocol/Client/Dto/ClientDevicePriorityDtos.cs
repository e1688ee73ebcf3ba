/*
 * Defines protobuf-net contracts for a device's boolean priority flag. SetDevicePriority is paired
 * with SetDevicePriorityResult, DevicePrioritySet and DevicePrioritySetFailed, and
 * GetDevicePriority with GetDevicePriorityResult, which wraps a Priority record. Every class
 * exposes a public parameterless constructor. An instance built that way has DeviceId 0, false and
 * null values that its readonly fields keep.
 */
using ProtoBuf;

namespace Belretor.RENTEVAN.Protocol.Client.Dto
{
    public static class ClientDevicePriorityDtos
    {
        [ProtoContract]
        public class SetDevicePriority
        {
            [ProtoMember(1)]
            public readonly ulong DeviceId;

            /// <summary>
            /// false is also the bool default, and protobuf-net omits default values of
            /// non-required members, so false and an absent field decode alike.
            /// </summary>
            [ProtoMember(2)]
            public readonly bool Priority;

            public SetDevicePriority() { }

            public SetDevicePriority(ulong deviceId, bool priority)
            {
                DeviceId = deviceId;
                Priority = priority;
            }
        }

        /// <summary>
        /// Status is field 1 and DeviceId field 3, yet the constructor takes deviceId first. Error
        /// holds errorMessage and is omitted when null.
        /// </summary>
        [ProtoContract]
        public class SetDevicePriorityResult
        {
            [ProtoMember(1)]
            public readonly byte Status;

            [ProtoMember(2)]
            public readonly string Error;

            [ProtoMember(3)]
            public readonly ulong DeviceId;

            public SetDevicePriorityResult() { }
            public SetDevicePriorityResult(ulong deviceId, byte status, string errorMessage)
            {
                DeviceId = deviceId;
                Status = status;
                Error = errorMessage;
            }
        }

        /// <summary>
        /// This class carries a ProtoContract attribute, like the other messages in this file, so
        /// its ProtoMember numbers are applied.
        /// </summary>
        [ProtoContract]
        public class DevicePrioritySet
        {
            [ProtoMember(1)]
            public readonly ulong DeviceId;

            [ProtoMember(2)]
            public readonly bool Priority;

            public DevicePrioritySet() { }

            public DevicePrioritySet(ulong deviceId, bool priority)
            {
                DeviceId = deviceId;
                Priority = priority;
            }
        }

        /// <summary>
        /// Also has a ProtoContract attribute, so the same applies to its field numbers.
        /// </summary>
        [ProtoContract]
        public class DevicePrioritySetFailed
        {
            [ProtoMember(1)]
            public readonly ulong DeviceId;

            [ProtoMember(2)]
            public readonly bool Priority;

            /// <summary>
            /// Raw Reason byte, with the requested Priority repeated beside it so the failure shows
            /// which value was not applied.
            /// </summary>
            [ProtoMember(3)]
            public readonly byte Reason;

            public DevicePrioritySetFailed() { }

            public DevicePrioritySetFailed(ulong deviceId, bool priority, byte reason)
            {
                DeviceId = deviceId;
                Priority = priority;
                Reason = reason;
            }
        }

        [ProtoContract]
        public class GetDevicePriority
        {
            [ProtoMember(1)]
            public readonly ulong DeviceId;

            public GetDevicePriority() { }

            public GetDevicePriority(ulong deviceId)
            {
                DeviceId = deviceId;
            }
        }

        [ProtoContract]
        public class GetDevicePriorityResult
        {
            /// <summary>
            /// A field named Priority whose type is the nested Priority class, holding the device
            /// id and its bool Value.
            /// </summary>
            [ProtoMember(1)]
            public readonly Priority Priority;

            public GetDevicePriorityResult() { }

            public GetDevicePriorityResult(Priority priority)
            {
                Priority = priority;
            }

        }

        /// <summary>
        /// Record nested in GetDevicePriorityResult that pairs DeviceId with the flag in Value as
        /// field 2.
        /// </summary>
        [ProtoContract]
        public class Priority
        {
            [ProtoMember(1)]
            public readonly ulong DeviceId;

            [ProtoMember(2)]
            public readonly bool Value;

            public Priority() { }

            public Priority(ulong deviceId, bool value)
            {
                DeviceId = deviceId;
                Value = value;
            }
        }
    }
}
