/*
 * Defines the protobuf messages for whether a device is in use. Get names a device, GetCompleted
 * and GetAllCompleted wrap one Usage record or an array of them, and Updated carries a new in-use
 * flag with the time it changed. Usage holds the same flag and change time plus a second
 * timestamp, Updated.
 */
using Belretor.RENTEVAN.Protocol.Core.Dto;
using ProtoBuf;

namespace Belretor.RENTEVAN.Protocol.Client.Dto
{
    public static class ClientDeviceUsageDtos
    {
        [ProtoContract]
        public class Get
        {
            private Get() { }
            public Get(ulong deviceId) { DeviceId = deviceId; }

            [ProtoMember(1)]
            public readonly ulong DeviceId;
        }

        [ProtoContract]
        public class GetCompleted
        {
            private GetCompleted() { }
            public GetCompleted(Usage usage) { Usage = usage; }

            [ProtoMember(1)]
            public readonly Usage Usage;
        }

        /// <summary>
        /// An empty Usages array may decode as null.
        /// </summary>
        [ProtoContract]
        public class GetAllCompleted
        {
            private GetAllCompleted() { }
            public GetAllCompleted(Usage[] usages) { Usages = usages; }

            [ProtoMember(1)]
            public readonly Usage[] Usages;
        }

        /// <summary>
        /// Here InUseChangedAt is tag 3, but in Usage tag 3 is Updated, so one type's bytes cannot
        /// be read as the other.
        /// </summary>
        [ProtoContract]
        public class Updated
        {
            private Updated() { }
            public Updated(ulong deviceId, bool inUse, DateTimeDto inUseChangedAt)
            {
                DeviceId = deviceId;
                InUse = inUse;
                InUseChangedAt = inUseChangedAt;
            }

            [ProtoMember(1)]
            public readonly ulong DeviceId;
            [ProtoMember(2)]
            public readonly bool InUse;
            [ProtoMember(3)]
            public readonly DateTimeDto InUseChangedAt;
        }

        /// <summary>
        /// The tags run DeviceId, InUse, Updated, InUseChangedAt, which differs from the
        /// constructor's order where the change time comes before the update time.
        /// </summary>
        [ProtoContract]
        public class Usage
        {
            private Usage() { }
            /// <summary>
            /// Both timestamps have the same type, so swapping the arguments compiles and silently
            /// stores each time in the other field.
            /// </summary>
            public Usage(ulong deviceId, bool inUse, DateTimeDto inUseChangedAt, DateTimeDto updated)
            {
                DeviceId = deviceId;
                InUse = inUse;
                InUseChangedAt = inUseChangedAt;
                Updated = updated;
            }

            [ProtoMember(1)]
            public readonly ulong DeviceId;
            [ProtoMember(2)]
            public readonly bool InUse;
            [ProtoMember(3)]
            public readonly DateTimeDto Updated;
            [ProtoMember(4)]
            public readonly DateTimeDto InUseChangedAt;
        }
    }
}
