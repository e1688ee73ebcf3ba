/*
 * Defines protobuf-net contracts for client traffic about devices. They cover a Device snapshot,
 * Get and FindAll lookups with their replies, and notifications for signal, battery, battery
 * voltage, connection and heartbeat. SwitchDeviceMode is paired by name with DeviceModeUpdated and
 * DeviceModeUpdateFailed, which repeat the device id and mode. Every field is readonly and is set
 * through a constructor. Most classes hide their parameterless constructor, but Connected and
 * Disconnected expose theirs publicly.
 */
using ProtoBuf;
using Belretor.RENTEVAN.Protocol.Core.Dto;

namespace Belretor.RENTEVAN.Protocol.Client.Dto
{
    public static class ClientDeviceDtos
    {
        /// <summary>
        /// Device record nested in GetCompleted, GetAllCompleted and FindAllCompleted. Its
        /// ProtoMember numbers are wire tags and have to stay stable for existing peers to keep
        /// decoding it.
        /// </summary>
        [ProtoContract]
        public class Device
        {
            [ProtoMember(1)]
            public readonly ulong Id;

            [ProtoMember(2)]
            public readonly byte BatteryLevel;

            /// <summary>
            /// ModelNumber is nullable, so a null model number is omitted as field 3 and decodes as
            /// null rather than 0.
            /// </summary>
            [ProtoMember(3)]
            public readonly int? ModelNumber;

            [ProtoMember(4)]
            public readonly byte Mode;

            [ProtoMember(5)]
            public readonly string Firmware;

            [ProtoMember(6)]
            public readonly string Hardware;

            /// <summary>
            /// LastActive is field 7 and Lock is field 8, but the constructor takes networkLock
            /// before lastActive.
            /// </summary>
            [ProtoMember(7)]
            public readonly DateTimeDto LastActive;

            [ProtoMember(8)]
            public readonly byte Lock;

            /// <summary>
            /// The last two arguments run opposite to their field numbers. In new Device(5, 80,
            /// null, 1, fw, hw, 2, t), the 2 becomes Lock and t becomes LastActive.
            /// </summary>
            public Device(ulong id, byte batteryLevel, int? modelNumber, byte mode, string firmware, string hardware, byte networkLock, DateTimeDto lastActive)
            {
                Id = id;
                BatteryLevel = batteryLevel;
                ModelNumber = modelNumber;
                Mode = mode;
                Firmware = firmware;
                Hardware = hardware;
                Lock = networkLock;
                LastActive = lastActive;
            }
            private Device() { }
        }

        /// <summary>
        /// Device search criteria sent inside FindAll, where null members are left out of the
        /// encoded message. Unlike the beacon Query, it adds ModelNumber as field 4, which shifts
        /// Mode, Firmware and Hardware to fields 5–7.
        /// </summary>
        [ProtoContract]
        public class Query
        {
            [ProtoMember(1, IsRequired = false)]
            public readonly ulong? Id;

            /// <summary>
            /// The battery bounds are int while Device.BatteryLevel is byte, and values outside
            /// 0–255 are not rejected here.
            /// </summary>
            [ProtoMember(2, IsRequired = false)]
            public readonly int? MinBattery;
            [ProtoMember(3, IsRequired = false)]
            public readonly int? MaxBattery;
            [ProtoMember(4, IsRequired = false)]
            public readonly int? ModelNumber;
            [ProtoMember(5, IsRequired = false)]
            public readonly byte? Mode;
            [ProtoMember(6, IsRequired = false)]
            public readonly string Firmware;
            [ProtoMember(7, IsRequired = false)]
            public readonly string Hardware;

            public Query(ulong? id, int? minBattery, int? maxBattery, int? modelNumber, byte? mode, string firmware, string hardware)
            {
                Id = id;
                MinBattery = minBattery;
                MaxBattery = maxBattery;
                ModelNumber = modelNumber;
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
        /// Reply to Get that wraps one Device as nested field 1.
        /// </summary>
        [ProtoContract]
        public class GetCompleted
        {
            [ProtoMember(1)]
            public readonly Device Device;

            public GetCompleted(Device device)
            {
                Device = device;
            }
            private GetCompleted() { }
        }

        /// <summary>
        /// Every device as an array. With no elements, nothing is written for field 1, so a
        /// receiver may decode null instead of an empty array.
        /// </summary>
        [ProtoContract]
        public class GetAllCompleted
        {
            [ProtoMember(1)]
            public readonly Device[] Devices;

            public GetAllCompleted(Device[] devices)
            {
                Devices = devices;
            }
            private GetAllCompleted() { }
        }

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
        /// Result of FindAll. An empty match can likewise arrive as null.
        /// </summary>
        [ProtoContract]
        public class FindAllCompleted
        {
            [ProtoMember(1)]
            public readonly Device[] Devices;

            public FindAllCompleted(Device[] devices)
            {
                Devices = devices;
            }
            private FindAllCompleted() { }
        }

        /// <summary>
        /// Signal and Channel are both sbyte, range -128 to 127. A caller casting a larger int gets
        /// it wrapped: (sbyte)200 in unchecked context becomes -56.
        /// </summary>
        [ProtoContract]
        public class SignalUpdated
        {
            [ProtoMember(1)]
            public readonly ulong DeviceId;
            [ProtoMember(2)]
            public readonly ulong ParentId;
            [ProtoMember(3)]
            public readonly sbyte Signal;
            [ProtoMember(4)]
            public readonly sbyte Channel;
            public SignalUpdated(ulong deviceId, ulong parentId, sbyte signal, sbyte channel)
            {
                DeviceId = deviceId;
                ParentId = parentId;
                Signal = signal;
                Channel = channel;
            }
            private SignalUpdated() { }
        }

        /// <summary>
        /// Battery level in the same byte type as Device.BatteryLevel.
        /// </summary>
        [ProtoContract]
        public class BatteryUpdated
        {
            [ProtoMember(1)]
            public readonly ulong DeviceId;
            [ProtoMember(2)]
            public readonly byte Battery;

            public BatteryUpdated(ulong deviceId, byte battery)
            {
                DeviceId = deviceId;
                Battery = battery;
            }
            private BatteryUpdated() { }
        }

        /// <summary>
        /// BatteryVoltage is an int kept apart from the byte BatteryLevel, so it is not limited to
        /// 0–255. This type fixes no unit for it.
        /// </summary>
        [ProtoContract]
        public class BatteryVoltageUpdated
        {
            [ProtoMember(1)]
            public readonly ulong DeviceId;
            [ProtoMember(2)]
            public readonly int BatteryVoltage;

            public BatteryVoltageUpdated(ulong deviceId, int batteryVoltage)
            {
                DeviceId = deviceId;
                BatteryVoltage = batteryVoltage;
            }
            private BatteryVoltageUpdated() { }
        }

        /// <summary>
        /// DeviceModeUpdated and DeviceModeUpdateFailed carry the same DeviceId and DeviceMode as
        /// fields 1 and 2, so either can be compared field for field with this request.
        /// </summary>
        [ProtoContract]
        public class SwitchDeviceMode
        {
            [ProtoMember(1)]
            public readonly ulong DeviceId;
            [ProtoMember(2)]
            public readonly byte DeviceMode;
            public SwitchDeviceMode(ulong deviceId, byte deviceMode)
            {
                DeviceId = deviceId;
                DeviceMode = deviceMode;
            }
            private SwitchDeviceMode() { }
        }
        
        [ProtoContract]
        public class DeviceModeUpdated
        {
            [ProtoMember(1)]
            public readonly ulong DeviceId;
            [ProtoMember(2)]
            public readonly byte DeviceMode;

            public DeviceModeUpdated(ulong deviceId, byte deviceMode)
            {
                DeviceId = deviceId;
                DeviceMode = deviceMode;
            }
            private DeviceModeUpdated() { }
        }

        /// <summary>
        /// Adds a raw Reason byte as field 3 beside the mode that was asked for. Reason values have
        /// no mapping in this type.
        /// </summary>
        [ProtoContract]
        public class DeviceModeUpdateFailed
        {
            [ProtoMember(1)]
            public readonly ulong DeviceId;
            [ProtoMember(2)]
            public readonly byte DeviceMode;
            [ProtoMember(3)]
            public readonly byte Reason;
            public DeviceModeUpdateFailed(ulong deviceId, byte deviceMode, byte reason)
            {
                DeviceId = deviceId;
                DeviceMode = deviceMode;
                Reason = reason;
            }
            private DeviceModeUpdateFailed() { }
        }

        [ProtoContract]
        public class Connected
        {
            [ProtoMember(1)]
            public readonly ulong DeviceId;
            [ProtoMember(2)]
            public readonly ulong ParentId;
            [ProtoMember(3)]
            public readonly ulong GatewayId;

            /// <summary>
            /// Public parameterless constructor: new Connected() yields DeviceId, ParentId and
            /// GatewayId all 0, and the readonly fields cannot be set afterwards.
            /// </summary>
            public Connected() { }
            public Connected(ulong deviceId, ulong parentId, ulong gatewayId)
            {
                DeviceId = deviceId;
                ParentId = parentId;
                GatewayId = gatewayId;
            }
        }

        [ProtoContract]
        public class Disconnected
        {
            [ProtoMember(1)]
            public readonly ulong DeviceId;

            /// <summary>
            /// Public like Connected's, so new Disconnected() gives a DeviceId of 0 that cannot be
            /// changed later.
            /// </summary>
            public Disconnected() { }
            public Disconnected(ulong deviceId)
            {
                DeviceId = deviceId;
            }
        }

        /// <summary>
        /// Heartbeat notification whose Status is a raw byte that this type does not interpret.
        /// </summary>
        [ProtoContract]
        public class HeartbeatReported
        {
            [ProtoMember(1)]
            public readonly ulong DeviceId;

            [ProtoMember(2)]
            public readonly byte Status;

            public HeartbeatReported(ulong deviceId, byte status)
            {
                DeviceId = deviceId;
                Status = status;
            }

            private HeartbeatReported() { }
        }
    }


}
