/*
 * Defines protobuf-net contracts for reading and changing a device's GPIO pins. GetGpioConfig and
 * GetGpioLevel name a device and an int pin number and are paired by name with Completed replies
 * that wrap a GpioConfig or GpioLevel snapshot. GpioConfigUpdated and GpioLevelUpdated report a
 * change with both old and new byte values. SetGpio sends pins as a byte array, and SetGpioResult,
 * GpioSet and GpioSetFailed report outcomes keyed by DeviceId.
 */
using ProtoBuf;
using Belretor.RENTEVAN.Protocol.Core.Dto;

namespace Belretor.RENTEVAN.Protocol.Client.Dto
{
    public static class ClientDeviceGpioDtos
    {
        /// <summary>
        /// Carries both OldValue and NewValue, so a receiver sees a transition such as 0 to 1
        /// without having stored the previous value itself.
        /// </summary>
        [ProtoContract]
        public class GpioConfigUpdated
        {
            [ProtoMember(1)]
            public readonly ulong DeviceId;

            /// <summary>
            /// PinNumber is an int here, while SetGpio packs its pins into a byte array.
            /// </summary>
            [ProtoMember(2)]
            public readonly int PinNumber;

            [ProtoMember(3)]
            public readonly byte NewValue;

            [ProtoMember(4)]
            public readonly byte OldValue;

            [ProtoMember(5)]
            public readonly DateTimeDto LastUpdate;

            public GpioConfigUpdated(ulong deviceId, int pinNumber, byte newValue, byte oldValue, DateTimeDto lastUpdate)
            {
                DeviceId = deviceId;
                PinNumber = pinNumber;
                NewValue = newValue;
                OldValue = oldValue;
                LastUpdate = lastUpdate;
            }

            private GpioConfigUpdated() { }
        }

        /// <summary>
        /// Same five fields and numbering as GpioConfigUpdated, applied to the pin's level. The two
        /// are told apart only by their class, since their fields match.
        /// </summary>
        [ProtoContract]
        public class GpioLevelUpdated
        {
            [ProtoMember(1)]
            public readonly ulong DeviceId;

            [ProtoMember(2)]
            public readonly int PinNumber;

            [ProtoMember(3)]
            public readonly byte NewValue;

            [ProtoMember(4)]
            public readonly byte OldValue;

            [ProtoMember(5)]
            public readonly DateTimeDto LastUpdate;

            public GpioLevelUpdated(ulong deviceId, int pinNumber, byte newValue, byte oldValue, DateTimeDto lastUpdate)
            {
                DeviceId = deviceId;
                PinNumber = pinNumber;
                NewValue = newValue;
                OldValue = oldValue;
                LastUpdate = lastUpdate;
            }

            private GpioLevelUpdated() { }
        }

        [ProtoContract]
        public class GetGpioConfig
        {
            [ProtoMember(1)]
            public readonly ulong DeviceId;

            [ProtoMember(2)]
            public readonly int PinNumber;

            public GetGpioConfig(ulong deviceId, int pinNumber)
            {
                DeviceId = deviceId;
                PinNumber = pinNumber;
            }

            private GetGpioConfig() { }
        }

        [ProtoContract]
        public class GetGpioConfigCompleted
        {
            [ProtoMember(1)]
            public readonly GpioConfig GpioConfig;

            public GetGpioConfigCompleted(GpioConfig gpioConfig)
            {
                GpioConfig = gpioConfig;
            }

            private GetGpioConfigCompleted() { }
        }

        /// <summary>
        /// Snapshot of one pin's configuration value, with LastUpdate as field 4 and LastTransition
        /// as field 5.
        /// </summary>
        [ProtoContract]
        public class GpioConfig
        {
            [ProtoMember(1)]
            public readonly ulong DeviceId;

            [ProtoMember(2)]
            public readonly int PinNumber;

            [ProtoMember(3)]
            public readonly byte PropertyValue;

            [ProtoMember(4)]
            public readonly DateTimeDto LastUpdate;

            [ProtoMember(5)]
            public readonly DateTimeDto LastTransition;

            private GpioConfig() { }

            /// <summary>
            /// The constructor takes lastTransition before lastUpdate, opposite to the field
            /// numbers. new GpioConfig(id, 3, 1, a, b) stores a in LastTransition and b in
            /// LastUpdate.
            /// </summary>
            public GpioConfig(ulong deviceId, int pinNumber, byte propertyValue, DateTimeDto lastTransition, DateTimeDto lastUpdate)
            {
                DeviceId = deviceId;
                PinNumber = pinNumber;
                PropertyValue = propertyValue;
                LastTransition = lastTransition;
                LastUpdate = lastUpdate;
            }
        }

        [ProtoContract]
        public class GetGpioLevel
        {
            [ProtoMember(1)]
            public readonly ulong DeviceId;

            [ProtoMember(2)]
            public readonly int PinNumber;

            public GetGpioLevel(ulong deviceId, int pinNumber)
            {
                DeviceId = deviceId;
                PinNumber = pinNumber;
            }

            private GetGpioLevel() { }
        }

        [ProtoContract]
        public class GetGpioLevelCompleted
        {
            [ProtoMember(1)]
            public readonly GpioLevel GpioLevel;

            public GetGpioLevelCompleted(GpioLevel gpioLevel)
            {
                GpioLevel = gpioLevel;
            }

            private GetGpioLevelCompleted() { }
        }

        /// <summary>
        /// Level snapshot laid out like GpioConfig. Its constructor also takes lastTransition
        /// before lastUpdate.
        /// </summary>
        [ProtoContract]
        public class GpioLevel
        {
            [ProtoMember(1)]
            public readonly ulong DeviceId;

            [ProtoMember(2)]
            public readonly int PinNumber;

            [ProtoMember(3)]
            public readonly byte PropertyValue;

            [ProtoMember(4)]
            public readonly DateTimeDto LastUpdate;

            [ProtoMember(5)]
            public readonly DateTimeDto LastTransition;

            private GpioLevel() { }

            public GpioLevel(ulong deviceId, int pinNumber, byte propertyValue, DateTimeDto lastTransition, DateTimeDto lastUpdate)
            {
                DeviceId = deviceId;
                PinNumber = pinNumber;
                PropertyValue = propertyValue;
                LastTransition = lastTransition;
                LastUpdate = lastUpdate;
            }
        }

        /// <summary>
        /// Pins is a byte array, which protobuf-net writes as one length-delimited bytes field. The
        /// constructor stores the caller's array reference rather than a copy.
        /// </summary>
        [ProtoContract]
        public class SetGpio
        {
            [ProtoMember(1)]
            public readonly ulong DeviceId;

            [ProtoMember(2)]
            public readonly byte[] Pins;

            /// <summary>
            /// Public parameterless constructor: new SetGpio() has DeviceId 0 and Pins null, and
            /// both stay that way because they are readonly.
            /// </summary>
            public SetGpio() { }

            public SetGpio(ulong deviceId, byte[] pins)
            {
                DeviceId = deviceId;
                Pins = pins;
            }
        }

        /// <summary>
        /// Status and Error are fields 1 and 2 and DeviceId is field 3, although the constructor
        /// takes deviceId first. A null errorMessage is left off the wire.
        /// </summary>
        [ProtoContract]
        public class SetGpioResult
        {
            [ProtoMember(1)]
            public readonly byte Status;

            [ProtoMember(2)]
            public readonly string Error;

            [ProtoMember(3)]
            public readonly ulong DeviceId;

            public SetGpioResult() { }
            public SetGpioResult(ulong deviceId, byte status, string errorMessage)
            {
                DeviceId = deviceId;
                Status = status;
                Error = errorMessage;
            }
        }

        /// <summary>
        /// Uses the same DeviceId and Pins layout as SetGpio, so the two can be compared field for
        /// field.
        /// </summary>
        [ProtoContract]
        public class GpioSet
        {
            [ProtoMember(1)]
            public readonly ulong DeviceId;

            [ProtoMember(2)]
            public readonly byte[] Pins;

            public GpioSet() { }

            public GpioSet(ulong deviceId, byte[] pins)
            {
                DeviceId = deviceId;
                Pins = pins;
            }
        }

        /// <summary>
        /// Echoes the pins together with a raw Reason byte as field 3.
        /// </summary>
        [ProtoContract]
        public class GpioSetFailed
        {
            [ProtoMember(1)]
            public readonly ulong DeviceId;

            [ProtoMember(2)]
            public readonly byte[] Pins;

            [ProtoMember(3)]
            public readonly byte Reason;

            public GpioSetFailed() { }

            public GpioSetFailed(ulong deviceId, byte[] pins, byte reason)
            {
                DeviceId = deviceId;
                Pins = pins;
                Reason = reason;
            }
        }

    }
}
