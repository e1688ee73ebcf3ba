namespace Belretor.RENTEVAN.Protocol.Client.Dto {
    using System;
    using ProtoBuf;


    /// <summary>
    /// This static holder groups the alarm counter DTOs. Each nested type needs its private
    /// constructor for protobuf-net.
    /// </summary>
    public static class ClientAlarmCounterDtos {
        /// <summary>
        /// Contains alarm counter updated dto.
        /// </summary>
        [ProtoContract]
        public class Updated {
            /// <summary>Get or sets device id</summary>
            [ProtoMember(1)]
            public readonly ulong DeviceId;

            /// <summary>Get or sets counter id</summary>
            [ProtoMember(2)]
            public readonly string CounterId;

            /// <summary>Gets or sets value</summary>
            [ProtoMember(3)]
            public readonly int Value;

            /// <summary> Initializes a new instance of this protocol dto. </summary>
            private Updated() { }

            /// <summary> Initializes a new instance of this protocol dto. </summary>
            /// <param name="deviceId"></param>
            /// <param name="counterId"></param>
            /// <param name="value"></param>
            public Updated(ulong deviceId,
                String counterId,
                Int32 value) {
                // CounterId is a free-form string and may be null. The value is a signed int and
                // may be negative.
                this.DeviceId = deviceId;
                this.CounterId = counterId;
                this.Value = value;
            }
        }

        /// <summary>
        /// Contains data transfer object for device alarm counter management operation.
        /// </summary>
        [ProtoContract]
        // ReSharper disable once InconsistentNaming
        public class Get {
            /// <summary>Get or sets device id</summary>
            [ProtoMember(1)]
            public readonly ulong DeviceId;

            /// <summary>Get or sets counter id</summary>
            [ProtoMember(2)]
            public readonly String CounterId;

            /// <summary> Initializes a new instance of this protocol dto. </summary>
            private Get() { }

            /// <summary> Initializes a new instance of this protocol dto. </summary>
            /// <param name="deviceId">Beacon tag identifier</param>
            /// <param name="counterId">Beacon counter type</param>
            public Get(ulong deviceId,
                String counterId) {
                // A query is keyed by both device and counter id.
                this.DeviceId = deviceId;
                this.CounterId = counterId;
            }
        }

        /// <summary>Contains alarm counter query get completed dto.</summary>
        [ProtoContract]
        public class GetCompleted {
            /// <summary>Gets or sets device identifier</summary>
            [ProtoMember(1)]
            public readonly ulong DeviceId;

            /// <summary>Gets or sets counter identifier</summary>
            [ProtoMember(2)]
            public readonly String CounterId;

            /// <summary>Gets or sets counter value</summary>
            [ProtoMember(3)]
            public readonly int? Value;

            /// <summary>Gets or sets error message</summary>
            [ProtoMember(4)]
            public readonly String ErrorMessage;

            /// <summary> Initializes a new instance of this protocol dto. </summary>
            private GetCompleted() { }

            /// <summary> Initializes a new instance of this protocol dto. </summary>
            /// <param name="deviceId">Beacon tag identifier</param>
            /// <param name="counterId">Beacon counter type</param>
            /// <param name="value">Alarm counter value</param>
            /// <param name="errorMessage">Alarm error message</param>
            public GetCompleted(ulong deviceId,
                String counterId,
                int? value,
                String errorMessage) {
                // Value is null when the read did not produce a counter. ErrorMessage is then the
                // place to look, and either may be null.
                this.DeviceId = deviceId;
                this.CounterId = counterId;
                this.Value = value;
                this.ErrorMessage = errorMessage;
            }
        }
    }
}
