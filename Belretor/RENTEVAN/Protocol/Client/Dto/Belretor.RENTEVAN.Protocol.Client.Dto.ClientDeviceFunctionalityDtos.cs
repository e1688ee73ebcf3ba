namespace Belretor.RENTEVAN.Protocol.Client.Dto {
    using System;
    using ProtoBuf;


    /// <summary>
    /// This is a non-static holder for nested DTO types. Each nested type keeps a private
    /// parameterless constructor for protobuf-net and read-only fields set once.
    /// </summary>
    public class ClientDeviceFunctionalityDtos {
        #region Scan Window

        /// <summary>
        /// Dto emitted when beacon scan window has been updated.
        /// </summary>
        [ProtoContract]
        public class ScanWindowUpdated {
            /// <summary>
            /// Beacon identifier
            /// </summary>
            [ProtoMember(1)]
            public readonly UInt64 BeaconId;

            /// <summary>
            /// The scan window size in milliseconds
            /// </summary>
            [ProtoMember(2)]
            public readonly Byte WindowSize;


            /// <summary>
            /// Initializes a new instance of this protocol dto.
            /// </summary>
            private ScanWindowUpdated() { }

            /// <summary>
            /// Initializes a new instance of this protocol dto with a given
            /// beacon identifier and scan window size.
            /// </summary>
            /// <param name="beaconId">The beacon identifier.</param>
            /// <param name="windowSize">The new scan window size.</param>
            public ScanWindowUpdated(UInt64 beaconId, Byte windowSize) {
                // A Byte field caps WindowSize at 255 ms. Callers must range-check larger values
                // before narrowing them to this type.
                this.BeaconId = beaconId;
                this.WindowSize = windowSize;
            }
        }
        #endregion

        #region Scan Window - ScanWindowUpdateSent

        /// <summary>
        /// Emitted when response from beacon in reference to scan window update is received.
        /// </summary>
        [ProtoContract]
        public class ScanWindowUpdateSent {
            /// <summary>
            /// Beacon identifier
            /// </summary>
            [ProtoMember(1)]
            public readonly UInt64 BeaconId;

            /// <summary>
            /// The scan window size in milliseconds
            /// </summary>
            [ProtoMember(2)]
            public readonly Byte WindowSize;


            /// <summary>
            /// Initializes a new instance of this protocol dto.
            /// </summary>
            private ScanWindowUpdateSent() { }

            /// <summary>
            /// Initializes a new instance of this protocol dto with a given
            /// beacon identifier and scan window size.
            /// </summary>
            /// <param name="beaconId">The beacon identifier.</param>
            /// <param name="windowSize">The new scan window size.</param>
            public ScanWindowUpdateSent(UInt64 beaconId, Byte windowSize) {
                // The fields are the same as in ScanWindowUpdated, with the same tags. The message
                // id sent with it, not the layout, tells the two apart.
                this.BeaconId = beaconId;
                this.WindowSize = windowSize;
            }
        }
        #endregion

        #region ScanWindowUpdateFailed

        /// <summary>
        /// Failed update of scan window
        /// </summary>
        [ProtoContract]
        public class ScanWindowUpdateFailed {
            /// <summary>Get or sets beacon Id</summary>
            [ProtoMember(1)]
            public readonly UInt64 BeaconId;

            /// <summary>Get or sets windowSize</summary>
            [ProtoMember(2)]
            public readonly Byte WindowSize;

            /// <summary>Get or sets reason</summary>
            [ProtoMember(3)]
            public readonly Byte Reason;

            /// <summary>
            /// Initializes a new instance of this protocol dto.
            /// </summary>
            private ScanWindowUpdateFailed() { }

            /// <summary>
            /// Initializes a new instance of this protocol dto.
            /// </summary>
            /// <param name="beaconId"></param>
            /// <param name="windowSize"></param>
            /// <param name="reason"></param>
            public ScanWindowUpdateFailed(UInt64 beaconId, Byte windowSize, Byte reason) {
                // Reason is a raw byte code passed through unchanged. Zero is also what an absent
                // field 3 deserialises to.
                this.BeaconId = beaconId;
                this.WindowSize = windowSize;
                this.Reason = reason;
            }
        }
        #endregion

        #region Select antenna - SelectAntennaSent
        /// <summary>
        /// Dto emitted when antenna selection has been sent to beacon.
        /// </summary>
        [ProtoContract]
        public class SelectAntennaSent {
            /// <summary>
            /// Beacon identifier
            /// </summary>
            [ProtoMember(1)]
            public readonly UInt64 BeaconId;

            /// <summary>
            /// The antenna type is a raw byte with no enum. Tag 2 must stay in step with
            /// SelectAntennaSucceed and SelectAntennaFailed.
            /// </summary>
            [ProtoMember(2)]
            public readonly Byte AntennaType;

            /// <summary>
            /// Initializes a new instance of this protocol dto.
            /// </summary>
            private SelectAntennaSent() { }

            /// <summary>
            /// Initializes a new instance of this protocol dto with a given
            /// beacon identifier and antenna type.
            /// </summary>
            /// <param name="beaconId">The beacon identifier.</param>
            /// <param name="antennaType">The antenna type.</param>
            public SelectAntennaSent(UInt64 beaconId, Byte antennaType) {
                // The values are copied as given, and no range is checked.
                this.BeaconId = beaconId;
                this.AntennaType = antennaType;
            }
        }
        #endregion

        #region Select antenna - SelectAntennaSucceed
        /// <summary>
        /// Dto emitted when antenna has been selected at beacon.
        /// </summary>
        [ProtoContract]
        public class SelectAntennaSucceed {
            /// <summary>
            /// Beacon identifier
            /// </summary>
            [ProtoMember(1)]
            public readonly UInt64 BeaconId;

            /// <summary>
            /// <see cref="AntennaType"/>
            /// </summary>
            [ProtoMember(2)]
            public readonly Byte AntennaType;

            /// <summary>
            /// Initializes a new instance of this protocol dto.
            /// </summary>
            private SelectAntennaSucceed() { }

            /// <summary>
            /// Initializes a new instance of this protocol dto with a given
            /// beacon identifier and antenna type.
            /// </summary>
            /// <param name="beaconId">The beacon identifier.</param>
            /// <param name="antennaType">The antenna type.</param>
            public SelectAntennaSucceed(UInt64 beaconId, Byte antennaType) {
                // The layout matches SelectAntennaSent field for field. Only the message id
                // distinguishes them.
                this.BeaconId = beaconId;
                this.AntennaType = antennaType;
            }
        }
        #endregion

        #region Select antenna - SelectAntennaFailed

        /// <summary>
        /// Failed selection of antenna
        /// </summary>
        [ProtoContract]
        public class SelectAntennaFailed {
            /// <summary>Get or sets beacon Id</summary>
            [ProtoMember(1)]
            public readonly UInt64 BeaconId;

            /// <summary>Get or sets antenna type</summary>
            [ProtoMember(2)]
            public readonly Byte AntennaType;

            /// <summary>Get or sets reason</summary>
            [ProtoMember(3)]
            public readonly Byte Reason;

            /// <summary>
            /// Initializes a new instance of this protocol dto.
            /// </summary>
            private SelectAntennaFailed() { }

            /// <summary>
            /// Initializes a new instance of this protocol dto.
            /// </summary>
            /// <param name="beaconId"></param>
            /// <param name="antennaType"></param>
            /// <param name="reason"></param>
            public SelectAntennaFailed(UInt64 beaconId, Byte antennaType, Byte reason) {
                // Reason is tag 3 after the shared beacon and antenna fields. Zero also results
                // when the field is missing.
                this.BeaconId = beaconId;
                this.AntennaType = antennaType;
                this.Reason = reason;
            }
        }
        #endregion

        #region Lock updated

        /// <summary>
        /// Dto emitted when device lock has been updated.
        /// </summary>
        [ProtoContract]
        public class LockUpdated {
            /// <summary>
            /// Device identifier
            /// </summary>
            [ProtoMember(1)]
            public readonly UInt64 DeviceId;

            /// <summary>
            /// <see cref="Lock"/>
            /// </summary>
            [ProtoMember(2)]
            public readonly Byte Lock;


            /// <summary>
            /// Initializes a new instance of this protocol dto.
            /// </summary>
            private LockUpdated() { }

            /// <summary>
            /// Initializes a new instance of this protocol dto with a given
            /// device identifier and lock state.
            /// </summary>
            /// <param name="deviceId">The device identifier.</param>
            /// <param name="networkLock">The lock state</param>
            public LockUpdated(UInt64 deviceId, Byte networkLock) {
                // The constructor parameter is named networkLock but fills Lock. The byte value is
                // stored as is.
                this.DeviceId = deviceId;
                this.Lock = networkLock;
            }
        }
        #endregion

        #region Lock - SetLockSent

        /// <summary>
        /// Dto emitted when device has sent lock state set.
        /// </summary>
        [ProtoContract]
        public class SetLockSent {
            /// <summary>
            /// Device identifier
            /// </summary>
            [ProtoMember(1)]
            public readonly UInt64 DeviceId;

            /// <summary>
            /// <see cref="Lock"/>
            /// </summary>
            [ProtoMember(2)]
            public readonly Byte Lock;

            /// <summary>Gets or sets multicast</summary>
            [ProtoMember(3)]
            public readonly Boolean Multicast;

            /// <summary>
            /// Initializes a new instance of this protocol dto.
            /// </summary>
            private SetLockSent() { }

            /// <summary>
            /// Initializes a new instance of this protocol dto.   
            /// </summary>
            /// <param name="deviceId"></param>
            /// <param name="networkLock"></param>
            /// <param name="multicast"></param>
            public SetLockSent(UInt64 deviceId, Byte networkLock, Boolean multicast) {
                // Multicast is false by default when field 3 is absent, so older senders read as
                // unicast.
                this.DeviceId = deviceId;
                this.Lock = networkLock;
                this.Multicast = multicast;
            }
        }

        /// <summary>
        /// Dto emitted when device has succeed switching lock state.
        /// </summary>
        [ProtoContract]
        public class SetLockSucceed {
            /// <summary>
            /// Device identifier
            /// </summary>
            [ProtoMember(1)]
            public readonly UInt64 DeviceId;

            /// <summary>
            /// <see cref="Lock"/>
            /// </summary>
            [ProtoMember(2)]
            public readonly Byte Lock;

            /// <summary>Gets or sets multicast</summary>
            [ProtoMember(3)]
            public readonly Boolean Multicast;

            /// <summary>
            /// Initializes a new instance of this protocol dto.
            /// </summary>
            private SetLockSucceed() { }

            /// <summary>
            /// Initializes a new instance of this protocol dto.
            /// </summary>
            /// <param name="deviceId">The device identifier.</param>
            /// <param name="networkLock">The lock state</param>
            /// <param name="multicast"></param>
            public SetLockSucceed(UInt64 deviceId, Byte networkLock, Boolean multicast) {
                // The layout is the same as SetLockSent, with tags 1 to 3.
                this.DeviceId = deviceId;
                this.Lock = networkLock;
                this.Multicast = multicast;
            }
        }

        /// <summary>
        /// Dto emitted when device has failed switching lock state.
        /// </summary>
        [ProtoContract]
        public class SetLockFailed {
            /// <summary>
            /// Device identifier
            /// </summary>
            [ProtoMember(1)]
            public readonly UInt64 DeviceId;

            /// <summary>
            /// <see cref="Lock"/>
            /// </summary>
            [ProtoMember(2)]
            public readonly Byte Lock;

            /// <summary>Gets or sets multicast</summary>
            [ProtoMember(3)]
            public readonly Boolean Multicast;

            /// <summary>Gets or sets reason</summary>
            [ProtoMember(4)]
            public readonly Byte Reason;

            /// <summary>
            /// Initializes a new instance of this protocol dto.
            /// </summary>
            private SetLockFailed() { }

            /// <summary>
            /// Initializes a new instance of this protocol dto.
            /// </summary>
            /// <param name="deviceId"></param>
            /// <param name="networkLock"></param>
            /// <param name="multicast"></param>
            /// <param name="reason"></param>
            public SetLockFailed(UInt64 deviceId, Byte networkLock, Boolean multicast, Byte reason) {
                // Reason takes tag 4, after Multicast. Adding fields must use new tags, not
                // reorder these.
                this.DeviceId = deviceId;
                this.Lock = networkLock;
                this.Multicast = multicast;
                this.Reason = reason;
            }
        }
        #endregion

        #region Set Device Functionality

        /// <summary> DTO issued for Set Functionality operation for plugin devices</summary>
        [ProtoContract]
        public class SetDeviceFunctionality {
            /// <summary>Get or sets device id</summary>
            [ProtoMember(1)]
            public readonly UInt64 DeviceId;

            /// <summary>Get or sets functionality</summary>
            [ProtoMember(2)]
            public readonly Int32 Functionality; // mandatory integer (at least for now)

            /// <summary>Get or sets value.</summary>
            [ProtoMember(3)]
            public readonly Byte[] Value;

            /// <summary> Initializes a new instance of this protocol dto. </summary>
            private SetDeviceFunctionality() { }

            /// <summary> Initializes a new instance of this protocol dto. </summary>
            /// <param name="deviceId"></param>
            /// <param name="functionality"></param>
            /// <param name="value"></param>
            public SetDeviceFunctionality(UInt64 deviceId, Int32 functionality, Byte[] value) {
                // Value is a byte array stored by reference without a copy. It may be null, and
                // protobuf-net then omits field 3.
                this.DeviceId = deviceId;
                this.Functionality = functionality;
                this.Value = value;
            }
        }
        #endregion

        #region Get Device Functionality

        /// <summary> DTO issued for Get Functionality operation for plugin devices</summary>
        [ProtoContract]
        public class GetDeviceFunctionality {
            /// <summary>Get or sets device id</summary>
            [ProtoMember(1)]
            public readonly UInt64 DeviceId;

            /// <summary>Get or sets functionality</summary>
            [ProtoMember(2)]
            public readonly Int32 Functionality; // mandatory integer (at least for now)

            /// <summary> Initializes a new instance of this protocol dto. </summary>
            private GetDeviceFunctionality() { }

            /// <summary> Initializes a new instance of this protocol dto. </summary>
            /// <param name="deviceId">device identifier</param>
            /// <param name="functionality">Requested functionality</param>
            public GetDeviceFunctionality(UInt64 deviceId, Int32 functionality) {
                // Only the device and the functionality number are sent. The result comes back in
                // GetDeviceFunctionalityResponse.
                this.DeviceId = deviceId;
                this.Functionality = functionality;
            }
        }
        #endregion

        #region Get Device Functionality Response

        /// <summary> DTO issued as response to Get Functionality operation for plugin devices</summary>
        [ProtoContract]
        public class GetDeviceFunctionalityResponse {
            /// <summary>Get or sets device id</summary>
            [ProtoMember(1)]
            public readonly UInt64 DeviceId;

            /// <summary>Get or sets functionality</summary>
            [ProtoMember(2)]
            public readonly Int32 Functionality; // mandatory integer (at least for now)

            /// <summary>Get or sets value.</summary>
            [ProtoMember(3)]
            public readonly Byte? Value;

            /// <summary>Get or sets RequestStatus.</summary>
            [ProtoMember(4)]
            public readonly Byte RequestStatus;

            /// <summary> Initializes a new instance of this protocol dto. </summary>
            private GetDeviceFunctionalityResponse() { }

            /// <summary> Initializes a new instance of this protocol dto. </summary>
            /// <param name="deviceId">device identifier</param>
            /// <param name="functionality">Requested functionality</param>
            /// <param name="value">Value of response</param>
            /// <param name="requestRequestStatus">State of response</param>
            public GetDeviceFunctionalityResponse(UInt64 deviceId, Int32 functionality, Byte? value, Byte requestRequestStatus) {
                // Value is nullable, so a missing field 3 reads as null rather than 0.
                // RequestStatus carries the outcome as a raw byte.
                this.DeviceId = deviceId;
                this.Functionality = functionality;
                this.Value = value;
                this.RequestStatus = requestRequestStatus;
            }
        }
        #endregion
    }
}
