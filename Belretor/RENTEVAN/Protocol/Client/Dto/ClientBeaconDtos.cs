/*
 * Defines the protobuf-net message contracts a client exchanges about beacons. They cover a Beacon
 * snapshot record, Get and FindAll lookups with their completed replies, and notifications for
 * signal, battery and connection changes. DisconnectDevices is paired by name with
 * DevicesDisconnected and DevicesDisconnectionFailed. Each class holds its values in fields set by
 * one public constructor, and a private parameterless constructor gives the serializer an empty
 * instance to fill. All messages name beacons by ulong ids.
 */
using ProtoBuf;
using Belretor.RENTEVAN.Protocol.Core.Dto;

namespace Belretor.RENTEVAN.Protocol.Client.Dto
{
    public static class ClientBeaconDtos
    {
        /// <summary>
        /// Snapshot of one beacon, nested in the Get, GetAll and FindAll replies. The ProtoMember
        /// numbers are the wire field tags, so renumbering or reusing one stops peers built with
        /// the old numbers from decoding the message.
        /// </summary>
        [ProtoContract]
        public class Beacon
        {
            [ProtoMember(1)]
            public readonly ulong Id;
            [ProtoMember(2)]
            public readonly ulong ParentId;
            /// <summary>
            /// Gateway id, carried next to ParentId. Connected carries the same three ids, beacon,
            /// parent and gateway, field for field.
            /// </summary>
            [ProtoMember(3)]
            public readonly ulong GatewayId;
            [ProtoMember(4)]
            public readonly byte BatteryLevel;
            [ProtoMember(5)]
            public readonly byte Mode;
            [ProtoMember(6)]
            public readonly byte ScanWindow;
            [ProtoMember(7)]
            public readonly string Firmware;
            [ProtoMember(8)]
            public readonly string Hardware;
            /// <summary>
            /// Unlike the other fields, LastActive is not readonly, so code holding a Beacon can
            /// reassign it after construction.
            /// </summary>
            [ProtoMember(9)]
            public DateTimeDto LastActive;

            /// <summary>
            /// All nine values are taken positionally in field-number order. The firmware and
            /// hardware strings are stored without a null check, and protobuf-net leaves a null
            /// string off the wire.
            /// </summary>
            public Beacon(ulong id, ulong parentId, ulong gatewayId, byte batteryLevel,
                byte mode, byte scanWindow, string firmware, string hardware, DateTimeDto lastActive)
            {
                Id = id;
                ParentId = parentId;
                GatewayId = gatewayId;
                BatteryLevel = batteryLevel;
                Mode = mode;
                ScanWindow = scanWindow;
                Firmware = firmware;
                Hardware = hardware;
                LastActive = lastActive;
            }

            /// <summary>
            /// Gives the serializer a parameterless constructor to create instances with. Because
            /// it is private, application code has to go through the full constructor.
            /// </summary>
            private Beacon() { }
        }

        /// <summary>
        /// Filter criteria sent inside FindAll. Every member is nullable or a reference, and with
        /// IsRequired = false a null member is omitted from the encoded message and arrives as
        /// null, so each criterion can be left unset on its own.
        /// </summary>
        [ProtoContract]
        public class Query
        {
            [ProtoMember(1, IsRequired = false)]
            public readonly ulong? Id;
            /// <summary>
            /// MinBattery and MaxBattery are int while Beacon.BatteryLevel is byte. Bounds outside
            /// 0–255, or a minimum above the maximum, pass through this type unchecked.
            /// </summary>
            [ProtoMember(2, IsRequired = false)]
            public readonly int? MinBattery;
            [ProtoMember(3, IsRequired = false)]
            public readonly int? MaxBattery;
            /// <summary>
            /// Mode is a nullable byte, so mode 0 can be asked for explicitly. Mode = 0 is written
            /// to the message, whereas null leaves field 4 out.
            /// </summary>
            [ProtoMember(4, IsRequired = false)]
            public readonly byte? Mode;
            [ProtoMember(5, IsRequired = false)]
            public readonly string Firmware;
            [ProtoMember(6, IsRequired = false)]
            public readonly string Hardware;

            public Query(ulong? id, int? minBattery, int? maxBattery, byte? mode, string firmware, string hardware)
            {
                Id = id;
                MinBattery = minBattery;
                MaxBattery = maxBattery;
                Mode = mode;
                Firmware = firmware;
                Hardware = hardware;
            }

            private Query() { }
        }

        [ProtoContract]
        public class Get
        {
            [ProtoMember(1)]
            public readonly ulong Id;

            public Get(ulong id)
            {
                Id = id;
            }

            private Get() { }
        }

        /// <summary>
        /// Reply to Get that wraps a single Beacon as nested field 1.
        /// </summary>
        [ProtoContract]
        public class GetCompleted
        {
            [ProtoMember(1)]
            public readonly Beacon Beacon;

            public GetCompleted(Beacon beacons)
            {
                Beacon = beacons;
            }
            private GetCompleted() { }
        }

        /// <summary>
        /// Reply carrying every beacon as an array. protobuf-net writes no elements for an empty
        /// array, so a receiver may decode null rather than an empty array.
        /// </summary>
        [ProtoContract]
        public class GetAllCompleted
        {
            [ProtoMember(1)]
            public readonly Beacon[] Beacons;

            public GetAllCompleted(Beacon[] beacons)
            {
                Beacons = beacons;
            }
            private GetAllCompleted() { }
        }

        /// <summary>
        /// Wraps a Query as field 1, so the criteria travel as a nested message.
        /// </summary>
        [ProtoContract]
        public class FindAll
        {
            [ProtoMember(1)]
            public readonly Query Query;

            public FindAll(Query query)
            {
                Query = query;
            }

            private FindAll() { }
        }

        /// <summary>
        /// Result of FindAll. As with GetAllCompleted, an empty result can decode as a null array.
        /// </summary>
        [ProtoContract]
        public class FindAllCompleted
        {
            [ProtoMember(1)]
            public readonly Beacon[] Beacons;

            public FindAllCompleted(Beacon[] beacons)
            {
                Beacons = beacons;
            }
            private FindAllCompleted() { }
        }

        /// <summary>
        /// Pairs a beacon id and a parent id with a signed sbyte reading. The range is -128 to 127,
        /// so a value such as -70 fits without conversion.
        /// </summary>
        [ProtoContract]
        public class SignalUpdated
        {
            [ProtoMember(1)]
            public readonly ulong BeaconId;
            [ProtoMember(2)]
            public readonly ulong ParentId;
            [ProtoMember(3)]
            public readonly sbyte Signal;

            public SignalUpdated(ulong beaconId, ulong parentId, sbyte signal)
            {
                BeaconId = beaconId;
                ParentId = parentId;
                Signal = signal;
            }
            private SignalUpdated() { }
        }

        /// <summary>
        /// Battery uses the same byte type as Beacon.BatteryLevel, so the value can be copied into
        /// a snapshot without conversion.
        /// </summary>
        [ProtoContract]
        public class BatteryUpdated
        {
            [ProtoMember(1)]
            public readonly ulong BeaconId;
            [ProtoMember(2)]
            public readonly byte Battery;

            public BatteryUpdated(ulong beaconId, byte battery)
            {
                BeaconId = beaconId;
                Battery = battery;
            }
            private BatteryUpdated() { }
        }

        [ProtoContract]
        public class Connected
        {
            [ProtoMember(1)]
            public readonly ulong BeaconId;
            [ProtoMember(2)]
            public readonly ulong ParentId;
            [ProtoMember(3)]
            public readonly ulong GatewayId;

            public Connected(ulong beaconId, ulong parentId, ulong gatewayId)
            {
                BeaconId = beaconId;
                ParentId = parentId;
                GatewayId = gatewayId;
            }
            private Connected() { }
        }

        /// <summary>
        /// Carries only the beacon id; no parent or gateway is reported with a disconnection.
        /// </summary>
        [ProtoContract]
        public class Disconnected
        {
            [ProtoMember(1)]
            public readonly ulong BeaconId;

            public Disconnected(ulong beaconId)
            {
                BeaconId = beaconId;
            }
            private Disconnected() { }
        }

        /// <summary>
        /// This message is requesting beacon to disengage all its devices.
        /// </summary>
        [ProtoContract]
        public class DisconnectDevices
        {
            [ProtoMember(1)]
            public readonly ulong BeaconId;

            public DisconnectDevices(ulong beaconId)
            {
                BeaconId = beaconId;
            }
            private DisconnectDevices() { }
        }

        /// <summary>
        /// Refers to the beacon by the same BeaconId used in DisconnectDevices. Reason is a raw
        /// byte, and this type gives its values no meaning.
        /// </summary>
        [ProtoContract]
        public class DevicesDisconnectionFailed
        {
            [ProtoMember(1)]
            public readonly ulong BeaconId;

            [ProtoMember(2)]
            public readonly byte Reason;

            public DevicesDisconnectionFailed(ulong beaconId, byte reason)
            {
                BeaconId = beaconId;
                Reason = reason;
            }
            private DevicesDisconnectionFailed() { }
        }

        /// <summary>
        /// This message stands for result of DisconnectDevices request.
        /// </summary>
        [ProtoContract]
        public class DevicesDisconnected
        {
            [ProtoMember(1)]
            public readonly ulong BeaconId;

            public DevicesDisconnected(ulong beaconId)
            {
                BeaconId = beaconId;
            }
            private DevicesDisconnected() { }
        }
    }
}
