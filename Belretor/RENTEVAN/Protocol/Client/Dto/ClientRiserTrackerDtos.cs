/*
 * Defines the protobuf-net messages a client exchanges about a riser tracker device, each keyed by
 * a DeviceId. A mode change request has a success reply and a failure reply, and a GetRiserGCount
 * query has matching replies. Angle, activity statistics and uptime arrive as one-way update
 * messages. The replies repeat the request's value (RiserMode or Threshold), and the failure
 * replies add a Reason byte. Fields are readonly and set only by each constructor, and the private
 * parameterless constructors leave them at their defaults when a message is deserialized.
 */
using ProtoBuf;

namespace Belretor.RENTEVAN.Protocol.Client.Dto
{
    public static class ClientRiserTrackerDtos
    {
        [ProtoContract]
        public class UpdateRiserMode
        {
            [ProtoMember(1)]
            public readonly ulong DeviceId;

            /// <summary>
            /// RiserMode is a raw byte, 0–255, with no range check, so any value reaches the wire
            /// as given.
            /// </summary>
            [ProtoMember(2)]
            public readonly byte RiserMode;

            private UpdateRiserMode()
            { }

            public UpdateRiserMode(ulong deviceId, byte riserMode)
            {
                DeviceId = deviceId;
                RiserMode = riserMode;
            }
        }

        [ProtoContract]
        public class RiserModeUpdated
        {
            [ProtoMember(1)]
            public readonly ulong DeviceId;

            [ProtoMember(2)]
            public readonly byte RiserMode;

            private RiserModeUpdated()
            { }

            public RiserModeUpdated(ulong deviceId, byte riserMode)
            {
                DeviceId = deviceId;
                RiserMode = riserMode;
            }
        }

        [ProtoContract]
        public class RiserModeUpdateFailed
        {
            [ProtoMember(1)]
            public readonly ulong DeviceId;

            [ProtoMember(2)]
            public readonly byte RiserMode;

            /// <summary>
            /// Failure messages here name their code Reason, while the relay failure messages name
            /// theirs Status; both are single bytes.
            /// </summary>
            [ProtoMember(3)]
            public readonly byte Reason;

            private RiserModeUpdateFailed()
            { }

            public RiserModeUpdateFailed(ulong deviceId, byte riserMode, byte reason)
            {
                DeviceId = deviceId;
                RiserMode = riserMode;
                Reason = reason;
            }
        }

        [ProtoContract]
        public class AngleUpdated
        {
            [ProtoMember(1)]
            public readonly ulong DeviceId;

            /// <summary>
            /// Angle is a protobuf int32, so a negative value such as -5 takes ten bytes on the
            /// wire instead of one, because negative int32 values are sign-extended to 64 bits
            /// before varint encoding.
            /// </summary>
            [ProtoMember(2)]
            public readonly int Angle;

            private AngleUpdated()
            { }

            public AngleUpdated(ulong deviceId, int angle)
            {
                DeviceId = deviceId;
                Angle = angle;
            }
        }

        [ProtoContract]
        public class RiserModeStatisticsUpdated
        {
            [ProtoMember(1)]
            public readonly ulong DeviceId;

            /// <summary>
            /// DaysActive and DaysWet are separate signed ints carried together in one update, with
            /// no relation between them enforced here.
            /// </summary>
            [ProtoMember(2)]
            public readonly int DaysActive;

            [ProtoMember(3)]
            public readonly int DaysWet;

            private RiserModeStatisticsUpdated()
            { }

            public RiserModeStatisticsUpdated(ulong deviceId, int daysActive, int daysWet)
            {
                DeviceId = deviceId;
                DaysActive = daysActive;
                DaysWet = daysWet;
            }
        }

        [ProtoContract]
        public class UptimeUpdated
        {
            [ProtoMember(1)]
            public readonly ulong DeviceId;

            /// <summary>
            /// DaysSinceReset is a signed int like the other day counts, so the type alone allows
            /// negative values.
            /// </summary>
            [ProtoMember(2)]
            public readonly int DaysSinceReset;

            private UptimeUpdated()
            { }

            public UptimeUpdated(ulong deviceId, int daysSinceReset)
            {
                DeviceId = deviceId;
                DaysSinceReset = daysSinceReset;
            }
        }

        [ProtoContract]
        public class GetRiserGCount
        {
            [ProtoMember(1)]
            public readonly ulong DeviceId;

            /// <summary>
            /// Threshold is sent with the request and repeated in both RiserGCountUpdated and
            /// RiserGCountGetFailed, so a reply can be matched to the threshold it was asked for
            /// when one device has several queries pending.
            /// </summary>
            [ProtoMember(2)]
            public readonly int Threshold;

            private GetRiserGCount()
            { }

            public GetRiserGCount(ulong deviceId, int threshold)
            {
                DeviceId = deviceId;
                Threshold = threshold;
            }
        }

        [ProtoContract]
        public class RiserGCountUpdated
        {
            [ProtoMember(1)]
            public readonly ulong DeviceId;

            [ProtoMember(2)]
            public readonly int Threshold;

            /// <summary>
            /// AccelerationCount is a byte, so it holds only 0–255; a larger count cannot be
            /// represented in this message.
            /// </summary>
            [ProtoMember(3)]
            public readonly byte AccelerationCount;

            private RiserGCountUpdated()
            { }

            public RiserGCountUpdated(ulong deviceId, int threshold, byte accelerationCount)
            {
                DeviceId = deviceId;
                Threshold = threshold;
                AccelerationCount = accelerationCount;
            }
        }

        [ProtoContract]
        public class RiserGCountGetFailed
        {
            [ProtoMember(1)]
            public readonly ulong DeviceId;

            [ProtoMember(2)]
            public readonly int Threshold;

            /// <summary>
            /// Reason is the only field that sets this failure reply apart from a successful
            /// RiserGCountUpdated, which has AccelerationCount in the same tag 3 slot.
            /// </summary>
            [ProtoMember(3)]
            public readonly byte Reason;

            private RiserGCountGetFailed()
            { }

            public RiserGCountGetFailed(ulong deviceId, int threshold, byte reason)
            {
                DeviceId = deviceId;
                Threshold = threshold;
                Reason = reason;
            }
        }
    }
}
