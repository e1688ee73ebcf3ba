/*
 * Defines protobuf-net contracts for device lights, with SwitchOn and SwitchOff as requests and
 * Switched and SwitchFailed as outcomes. Each message names the device by ulong id and the light
 * by a byte, so one device can address at most 256 lights.
 */
using ProtoBuf;
using System;

namespace Belretor.RENTEVAN.Protocol.Client.Dto
{
    public static class ClientDeviceLightDtos
    {
        [ProtoContract]
        public class SwitchOn
        {
            [ProtoMember(1)]
            public readonly ulong DeviceId;
            [ProtoMember(2)]
            public readonly byte LightId;
            /// <summary>
            /// Duration is a TimeSpan, which is not a protobuf scalar type. protobuf-net encodes it
            /// in its own format, and any peer decoding it has to follow that format.
            /// </summary>
            [ProtoMember(3)]
            public readonly TimeSpan Duration;

            public SwitchOn(ulong deviceId, byte lightId, TimeSpan duration)
            {
                DeviceId = deviceId;
                LightId = lightId;
                Duration = duration;
            }

            private SwitchOn() { }
        }

        [ProtoContract]
        public class SwitchOff
        {
            [ProtoMember(1)]
            public readonly ulong DeviceId;
            [ProtoMember(2)]
            public readonly byte LightId;

            public SwitchOff(ulong deviceId, byte lightId)
            {
                DeviceId = deviceId;
                LightId = lightId;
            }

            private SwitchOff() { }
        }

        [ProtoContract]
        public class Switched
        {
            [ProtoMember(1)]
            public readonly ulong DeviceId;
            [ProtoMember(2)]
            public readonly byte LightId;

            public Switched(ulong deviceId, byte lightId)
            {
                DeviceId = deviceId;
                LightId = lightId;
            }

            private Switched() { }
        }

        /// <summary>
        /// Carries both ids plus a raw Reason byte. Switched has no reason field, so success and
        /// failure differ by type alone.
        /// </summary>
        [ProtoContract]
        public class SwitchFailed
        {
            [ProtoMember(1)]
            public readonly ulong DeviceId;
            [ProtoMember(2)]
            public readonly byte LightId;
            [ProtoMember(3)]
            public readonly byte Reason;

            public SwitchFailed(ulong deviceId, byte lightId, byte reason)
            {
                DeviceId = deviceId;
                LightId = lightId;
                Reason = reason;
            }

            private SwitchFailed() { }
        }

    }
}
