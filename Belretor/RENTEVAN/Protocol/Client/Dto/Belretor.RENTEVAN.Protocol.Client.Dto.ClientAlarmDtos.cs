namespace Belretor.RENTEVAN.Protocol.Client.Dto {
    using System;
    using Belretor.RENTEVAN.Protocol.Core.Dto;
    using ProtoBuf;


    /// <summary> DTOs used in alarm protocol </summary>
    public static class ClientAlarmDtos {
        /// <summary>Contains alarm dto</summary>
        [ProtoContract]
        public class Alarm {
            /// <summary>Gets device id</summary>
            [ProtoMember(1)]
            public readonly ulong DeviceId;

            /// <summary>True if alarm is raised due to dangerous situation</summary>
            [ProtoMember(2)]
            public readonly Boolean Raised;

            /// <summary>True if alarm is forcefully cleared (manually or due to device dump request).</summary>
            [ProtoMember(3)]
            public readonly Boolean ForceCleared;

            /// <summary>When alarm begun or was cleared. Null if not yet altered.</summary>
            [ProtoMember(4)]
            public readonly DateTimeDto LastChanged;

            /// <summary> Initializes a new instance of this protocol dto. </summary>
            private Alarm() { }

            /// <summary> Initializes a new instance of this protocol dto. </summary>
            /// <param name="deviceId"></param>
            /// <param name="raised"></param>
            /// <param name="forceCleared"></param>
            /// <param name="lastChanged"></param>
            public Alarm(
                UInt64 deviceId,
                Boolean raised,
                Boolean forceCleared,
                DateTimeDto lastChanged) {
                // LastChanged may be null when the state has never changed.
                this.DeviceId = deviceId;
                this.Raised = raised;
                this.ForceCleared = forceCleared;
                this.LastChanged = lastChanged;
            }
        }

        /// <summary>Contains an alarm query</summary>
        [ProtoContract]
        public class Query {
            /// <summary>
            /// Filter: Alarm beacon id. Optional.
            /// </summary>
            [ProtoMember(1, IsRequired = false)]
            public readonly UInt64? DeviceId;

            /// <summary>
            /// Filter: Alarm raised value.
            /// </summary>
            [ProtoMember(2, IsRequired = false)]
            public readonly Boolean? Raised;

            /// <summary>
            /// Filter: Alarm force cleared value.
            /// </summary>
            [ProtoMember(3, IsRequired = false)]
            public readonly Boolean? ForceCleared;

            /// <summary> Initializes a new instance of this protocol dto. </summary>
            private Query() { }

            /// <summary> Initializes a new instance of this protocol dto with the given filters. </summary>
            /// <param name="deviceId">The beacon identifier.</param>
            /// <param name="raised"></param>
            /// <param name="forceCleared"></param>
            public Query(
                UInt64? deviceId,
                Boolean? raised,
                Boolean? forceCleared) {
                // Each filter is nullable, and a null filter is omitted from the wire. All three
                // null means no filter at all.
                this.DeviceId = deviceId;
                this.Raised = raised;
                this.ForceCleared = forceCleared;
            }
        }

        /// <summary> Dto used to clear alarm at device. </summary>
        [ProtoContract]
        public class ClearAlarm {
            /// <summary>Gets device id</summary>
            [ProtoMember(1)]
            public readonly ulong DeviceId;

            /// <summary> Initializes a new instance of this protocol dto. </summary>
            private ClearAlarm() { }

            /// <summary> Initializes a new instance of this protocol dto. </summary>
            /// <param name="deviceId">Beacon identifier.</param>
            public ClearAlarm(UInt64 deviceId) {
                // ClearAlarm and ForceClearAlarm have the same layout. The message id chosen,
                // ALARM_CLEAR or ALARM_FORCE_CLEAR, decides the action.
                this.DeviceId = deviceId;
            }
        }
        /// <summary> Dto used to clear alarm status at device. </summary>
        [ProtoContract]
        public class ForceClearAlarm {
            /// <summary>Gets device id</summary>
            [ProtoMember(1)]
            public readonly ulong DeviceId;

            /// <summary> Initializes a new instance of this protocol dto. </summary>
            private ForceClearAlarm() { }

            /// <summary> Initializes a new instance of this protocol dto. </summary>
            /// <param name="deviceId">Beacon identifier.</param>
            public ForceClearAlarm(UInt64 deviceId) {
                // This type is sent with ALARM_FORCE_CLEAR. It is distinct from ClearAlarm only by
                // that id.
                this.DeviceId = deviceId;
            }
        }

        /// <summary>
        /// Dto used to get alarm by Device id.
        /// </summary>
        [ProtoContract]
        public class Get {
            /// <summary>Gets device id</summary>
            [ProtoMember(1)]
            public readonly ulong DeviceId;

            /// <summary> Initializes a new instance of this protocol dto. </summary>
            private Get() { }

            /// <summary> Initializes a new instance of this protocol dto. </summary>
            /// <param name="deviceId">Device identifier.</param>
            public Get(UInt64 deviceId) {
                // The reply is GetCompleted, which wraps a single Alarm.
                this.DeviceId = deviceId;
            }
        }

        /// <summary>
        /// Dto emitted when alarm state has been obtained for specified Device.
        /// </summary>
        [ProtoContract]
        public class GetCompleted {
            /// <summary>Get or sets alarm</summary>
            [ProtoMember(1)]
            public readonly ClientAlarmDtos.Alarm Alarm;

            /// <summary> Initializes a new instance of this protocol dto. </summary>
            private GetCompleted() { /* used by protobuf-net serialization */ }

            /// <summary> Initializes a new instance of this protocol dto. </summary>
            /// <param name="alarm"></param>
            public GetCompleted(ClientAlarmDtos.Alarm alarm) {
                // Alarm may be null. A nested message field is left unset when it is absent on the
                // wire.
                this.Alarm = alarm;
            }
        }

        /// <summary>
        /// Dto emitted when alarm state has been obtained for all devices.
        /// </summary>
        [ProtoContract]
        public class GetAllCompleted {
            /// <summary>Get or sets alarms</summary>
            [ProtoMember(1)]
            public readonly Alarm[] Alarms;

            /// <summary> Initializes a new instance of this protocol dto. </summary>
            private GetAllCompleted() { }

            /// <summary> Initializes a new instance of this protocol dto. </summary>
            /// <param name="alarms"></param>
            public GetAllCompleted(Alarm[] alarms) {
                // An empty array serialises as no elements, so the receiver may get null instead
                // of an empty array.
                this.Alarms = alarms;
            }
        }

        /// <summary>
        /// Protocol dto used to find alarm(s) by key fields.
        /// </summary>
        [ProtoContract]
        public class FindAll {
            /// <summary>Gets query</summary>
            [ProtoMember(1)]
            public readonly Query Query;

            /// <summary> Initializes a new instance of this protocol dto. </summary>
            private FindAll() { }

            /// <summary> Initializes a new instance of this protocol dto. </summary>
            /// <param name="query"></param>
            public FindAll(Query query) {
                // A null Query sends no filter field.
                this.Query = query;
            }
        }

        /// <summary>
        /// Protocol dto issued when alarm state has been obtained by query.
        /// </summary>
        [ProtoContract]
        public class FindAllCompleted {
            /// <summary> Gets alarms </summary>
            [ProtoMember(1)]
            public readonly Alarm[] Alarms;

            /// <summary> Initializes a new instance of this protocol dto. </summary>
            private FindAllCompleted() { }

            /// <summary> Initializes a new instance of this protocol dto. </summary>
            /// <param name="alarms"></param>
            public FindAllCompleted(Alarm[] alarms) {
                // As with GetAllCompleted, no matches can arrive as a null array.
                this.Alarms = alarms;
            }
        }

        /// <summary> DTO indicating that dump request is sent to device. </summary>
        [ProtoContract]
        public class ClearSent {
            /// <summary>Gets device id</summary>
            [ProtoMember(1)]
            public readonly ulong DeviceId;

            /// <summary> Initializes a new instance of this protocol dto. </summary>
            private ClearSent() { /* used by protobuf-net serialization */ }

            /// <summary> Initializes a new instance of this protocol dto. </summary>
            /// <param name="deviceId"></param>
            public ClearSent(ulong deviceId) {
                // This is emitted when the clear request has gone out, before the outcome is
                // known. Cleared or ClearingFailed follows.
                this.DeviceId = deviceId;
            }
        }

        /// <summary> DTO indicating that alarm has been raised. </summary>
        [ProtoContract]
        public class Raised {
            /// <summary>Gets device id</summary>
            [ProtoMember(1)]
            public readonly ulong DeviceId;

            /// <summary>Gets RaisedAt</summary>
            [ProtoMember(2)]
            public readonly DateTimeDto RaisedAt;

            /// <summary> Initializes a new instance of this protocol dto. </summary>
            private Raised() { /* used by protobuf-net serialization */ }

            /// <summary> Initializes a new instance of this protocol dto. </summary>
            /// <param name="deviceId"></param>
            /// <param name="raisedAt"></param>
            public Raised(
                ulong deviceId,
                DateTimeDto raisedAt) {
                // RaisedAt uses the shared DateTimeDto, not DateTime, so the time keeps its wire
                // form.
                this.DeviceId = deviceId;
                this.RaisedAt = raisedAt;
            }
        }

        /// <summary> DTO indicating alarm has been cleared. </summary>
        [ProtoContract]
        public class Cleared {
            /// <summary>Gets device id</summary>
            [ProtoMember(1)]
            public readonly ulong DeviceId;

            /// <summary>Gets ClearedAt</summary>
            [ProtoMember(2)]
            public readonly DateTimeDto ClearedAt;

            /// <summary> Initializes a new instance of this protocol dto. </summary>
            private Cleared() { /* used by protobuf-net serialization */ }

            /// <summary> Initializes a new instance of this protocol dto. </summary>
            /// <param name="deviceId"></param>
            /// <param name="clearedAt"></param>
            public Cleared(
                ulong deviceId,
                DateTimeDto clearedAt) {
                // This carries the time the alarm was cleared, in the same DateTimeDto form as
                // RaisedAt.
                this.DeviceId = deviceId;
                this.ClearedAt = clearedAt;
            }
        }

        /// <summary> DTO indicating request execution failure due to beacon internal failure. </summary>
        [ProtoContract]
        public class ClearingFailed {
            /// <summary>Gets device id</summary>
            [ProtoMember(1)]
            public readonly ulong DeviceId;

            /// <summary>Gets Reason</summary>
            [ProtoMember(2)]
            public readonly Byte Reason;

            /// <summary> Initializes a new instance of this protocol dto. </summary>
            private ClearingFailed() { /* used by protobuf-net serialization */ }

            /// <summary> Initializes a new instance of this protocol dto. </summary>
            /// <param name="deviceId"></param>
            /// <param name="reason"></param>
            public ClearingFailed(
                ulong deviceId,
                Byte reason) {
                // Reason is a raw byte code, and a missing field reads as zero.
                this.DeviceId = deviceId;
                this.Reason = reason;
            }
        }
    }
}
