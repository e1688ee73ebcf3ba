/*
 * Defines the protobuf-net messages a client uses to read sensor values per device. Temperature,
 * pressure and humidity share one pattern: a Get* request carrying only a DeviceId, a *Completed
 * reply wrapping one *Reading, an *AllCompleted reply wrapping an array of readings, and an
 * *Updated message with a bare value and no time. The *Reading types add a DateTimeDto Updated
 * field, which is the only time attached to those three values. Acceleration, GNSS position,
 * noise, CO2 and hall-effect state come only as *Updated messages. Every field is readonly and
 * assigned by the constructor that takes all of them.
 */
using Belretor.RENTEVAN.Protocol.Core;
using Belretor.RENTEVAN.Protocol.Core.Dto;
using ProtoBuf;

namespace Belretor.RENTEVAN.Protocol.Client.Dto
{
    public static class ClientSensorDtos
    {
        [ProtoContract]
        public class GetTemperature
        {
            [ProtoMember(1)]
            public readonly ulong DeviceId;

            /// <summary>
            /// Left empty so a deserialized request starts with DeviceId at 0 and takes whatever
            /// tag 1 carries.
            /// </summary>
            private GetTemperature()
            { }

            public GetTemperature(ulong deviceId)
            {
                DeviceId = deviceId;
            }
        }

        /// <summary>
        /// Has no DeviceId of its own; the device is identified only through
        /// TemperatureReading.DeviceId, so a null reading leaves the reply with nothing to match.
        /// </summary>
        [ProtoContract]
        public class GetTemperatureCompleted
        {
            [ProtoMember(1)]
            public readonly TemperatureReading TemperatureReading;

            private GetTemperatureCompleted()
            { }

            public GetTemperatureCompleted(TemperatureReading temperature)
            {
                TemperatureReading = temperature;
            }
        }

        [ProtoContract]
        public class GetTemperatureAllCompleted
        {
            /// <summary>
            /// A repeated field: an empty array writes no elements, so readers can get null where
            /// an empty array was sent.
            /// </summary>
            [ProtoMember(1)]
            public readonly TemperatureReading[] TemperatureReadings;

            private GetTemperatureAllCompleted()
            { }

            public GetTemperatureAllCompleted(TemperatureReading[] temperatureReadings)
            {
                TemperatureReadings = temperatureReadings;
            }
        }

        [ProtoContract]
        public class TemperatureUpdated
        {
            [ProtoMember(1)]
            public readonly ulong DeviceId;

            /// <summary>
            /// Uses the same types under the same tags 1 and 2 as TemperatureReading but has no tag
            /// 3, so its bytes decode as a TemperatureReading whose Updated stays at its default.
            /// </summary>
            [ProtoMember(2)]
            public readonly float Temperature;

            private TemperatureUpdated()
            { }

            public TemperatureUpdated(ulong deviceId, float temperature)
            {
                DeviceId = deviceId;
                Temperature = temperature;
            }
        }

        [ProtoContract]
        public class TemperatureReading
        {
            [ProtoMember(1)]
            public readonly ulong DeviceId;

            [ProtoMember(2)]
            public readonly float Temperature;

            [ProtoMember(3)]
            public readonly DateTimeDto Updated;

            private TemperatureReading()
            { }

            public TemperatureReading(ulong deviceId, float temperature, DateTimeDto updated)
            {
                DeviceId = deviceId;
                Temperature = temperature;
                Updated = updated;
            }
        }

        [ProtoContract]
        public class GetPressure
        {
            [ProtoMember(1)]
            public readonly ulong DeviceId;

            private GetPressure()
            { }

            public GetPressure(ulong deviceId)
            {
                DeviceId = deviceId;
            }
        }

        [ProtoContract]
        public class GetPressureCompleted
        {
            [ProtoMember(1)]
            public readonly PressureReading PressureReading;

            private GetPressureCompleted()
            { }

            public GetPressureCompleted(PressureReading pressure)
            {
                PressureReading = pressure;
            }
        }

        [ProtoContract]
        public class GetPressureAllCompleted
        {
            /// <summary>
            /// The same empty-versus-null rule for repeated fields applies to PressureReadings as
            /// to the temperature and humidity arrays.
            /// </summary>
            [ProtoMember(1)]
            public readonly PressureReading[] PressureReadings;

            private GetPressureAllCompleted()
            { }

            public GetPressureAllCompleted(PressureReading[] pressureReadings)
            {
                PressureReadings = pressureReadings;
            }
        }

        [ProtoContract]
        public class PressureUpdated
        {
            [ProtoMember(1)]
            public readonly ulong DeviceId;

            /// <summary>
            /// Pressure is a long while temperature and humidity are floats, so it carries whole
            /// numbers only; 101325 fits, but a fractional value such as 1013.25 cannot be carried.
            /// </summary>
            [ProtoMember(2)]
            public readonly long Pressure;

            private PressureUpdated()
            { }

            public PressureUpdated(ulong deviceId, long pressure)
            {
                DeviceId = deviceId;
                Pressure = pressure;
            }
        }

        [ProtoContract]
        public class PressureReading
        {
            [ProtoMember(1)]
            public readonly ulong DeviceId;

            /// <summary>
            /// Matches PressureUpdated in tags 1 and 2, with the reading's time added as tag 3.
            /// </summary>
            [ProtoMember(2)]
            public readonly long Pressure;

            [ProtoMember(3)]
            public readonly DateTimeDto Updated;

            private PressureReading()
            { }

            public PressureReading(ulong deviceId, long pressure, DateTimeDto updated)
            {
                DeviceId = deviceId;
                Pressure = pressure;
                Updated = updated;
            }
        }

        [ProtoContract]
        public class GetHumidity
        {
            [ProtoMember(1)]
            public readonly ulong DeviceId;

            private GetHumidity()
            { }

            public GetHumidity(ulong deviceId)
            {
                DeviceId = deviceId;
            }
        }

        [ProtoContract]
        public class GetHumidityCompleted
        {
            /// <summary>
            /// Like the other *Completed replies, the device is known only through the wrapped
            /// reading's DeviceId.
            /// </summary>
            [ProtoMember(1)]
            public readonly HumidityReading HumidityReading;

            private GetHumidityCompleted()
            { }

            public GetHumidityCompleted(HumidityReading humidity)
            {
                HumidityReading = humidity;
            }
        }

        [ProtoContract]
        public class GetHumidityAllCompleted
        {
            [ProtoMember(1)]
            public readonly HumidityReading[] HumidityReadings;

            private GetHumidityAllCompleted()
            { }

            public GetHumidityAllCompleted(HumidityReading[] humidityReadings)
            {
                HumidityReadings = humidityReadings;
            }
        }

        [ProtoContract]
        public class HumidityUpdated
        {
            [ProtoMember(1)]
            public readonly ulong DeviceId;

            [ProtoMember(2)]
            public readonly float Humidity;

            private HumidityUpdated()
            { }

            public HumidityUpdated(ulong deviceId, float humidity)
            {
                DeviceId = deviceId;
                Humidity = humidity;
            }
        }

        [ProtoContract]
        public class HumidityReading
        {
            [ProtoMember(1)]
            public readonly ulong DeviceId;

            [ProtoMember(2)]
            public readonly float Humidity;

            [ProtoMember(3)]
            public readonly DateTimeDto Updated;

            private HumidityReading()
            { }

            public HumidityReading(ulong deviceId, float humidity, DateTimeDto updated)
            {
                DeviceId = deviceId;
                Humidity = humidity;
                Updated = updated;
            }
        }

        [ProtoContract]
        public class AccelerationUpdated
        {
            [ProtoMember(1)]
            public readonly ulong DeviceId;

            /// <summary>
            /// Each angle is an sbyte, -128..127; an unchecked cast of 180 wraps to -76, so values
            /// outside that range do not survive.
            /// </summary>
            [ProtoMember(2)]
            public readonly sbyte AngleX;

            [ProtoMember(3)]
            public readonly sbyte AngleY;

            [ProtoMember(4)]
            public readonly sbyte AngleZ;

            [ProtoMember(5)]
            public readonly int Acceleration;

            private AccelerationUpdated()
            { }

            public AccelerationUpdated(ulong deviceId, sbyte angleX, sbyte angleY, sbyte angleZ, int acceleration)
            {
                DeviceId = deviceId;
                AngleX = angleX;
                AngleY = angleY;
                AngleZ = angleZ;
                Acceleration = acceleration;
            }
        }

        [ProtoContract]
        public class GnssUpdated
        {
            [ProtoMember(1)]
            public readonly ulong DeviceId;

            /// <summary>
            /// Latitude, Longitude and Altitude are floats with a 24-bit significand: for a
            /// magnitude between 64 and 128, adjacent floats are 2^-17 (about 0.0000076) apart, so
            /// 123.456789 is held as roughly 123.45679.
            /// </summary>
            [ProtoMember(2)]
            public readonly float Latitude;

            [ProtoMember(3)]
            public readonly float Longitude;

            [ProtoMember(4)]
            public readonly float Altitude;

            [ProtoMember(5)]
            public readonly DateTimeDto TimeStamp;

            /// <summary>
            /// The sigma and dop fields are nullable: null writes no tag and reads back as null
            /// rather than 0.
            /// </summary>
            [ProtoMember(6)]
            public readonly float? SigmaLatitudeError;

            [ProtoMember(7)]
            public readonly float? SigmaLongitudeError;

            [ProtoMember(8)]
            public readonly float? SigmaAltitudeError;

            [ProtoMember(9)]
            public readonly float? Hdop;

            [ProtoMember(10)]
            public readonly float? Pdop;

            [ProtoMember(11)]
            public readonly float? Vdop;

            [ProtoMember(12)]
            public readonly byte Satellites;

            /// <summary>
            /// Public, unlike the other sensor types' parameterless constructors, so any code can
            /// create an instance with every number at 0 and every nullable field null.
            /// </summary>
            public GnssUpdated()
            { }

            public GnssUpdated(ulong deviceId, float latitude, float longitude, float altitude, DateTimeDto timestamp, float? sigmaLatitudeError, float? sigmaLongitudeError, float? sigmaAltitudeError, float? hdop, float? pdop, float? vdop, byte satellites)
            {
                DeviceId = deviceId;
                Latitude = latitude;
                Longitude = longitude;
                Altitude = altitude;
                TimeStamp = timestamp;
                SigmaLatitudeError = sigmaLatitudeError;
                SigmaLongitudeError = sigmaLongitudeError;
                SigmaAltitudeError = sigmaAltitudeError;
                Hdop = hdop;
                Pdop = pdop;
                Vdop = vdop;
                Satellites = satellites;
            }
        }

        [ProtoContract]
        public class NoiseLevelUpdated
        {
            [ProtoMember(1)]
            public readonly ulong DeviceId;

            /// <summary>
            /// NoiseLevel is a byte, so it spans 0–255.
            /// </summary>
            [ProtoMember(2)]
            public readonly byte NoiseLevel;

            private NoiseLevelUpdated()
            { }

            public NoiseLevelUpdated(ulong deviceId, byte noiseLevel)
            {
                DeviceId = deviceId;
                NoiseLevel = noiseLevel;
            }
        }

        [ProtoContract]
        public class Co2LevelUpdated
        {
            [ProtoMember(1)]
            public readonly ulong DeviceId;

            /// <summary>
            /// Co2Level is a ushort, 0–65535; protobuf has no 16-bit type, so it travels as a
            /// varint.
            /// </summary>
            [ProtoMember(2)]
            public readonly ushort Co2Level;

            private Co2LevelUpdated()
            { }

            public Co2LevelUpdated(ulong deviceId, ushort co2Level)
            {
                DeviceId = deviceId;
                Co2Level = co2Level;
            }
        }

        [ProtoContract]
        public class HallEffectStatusUpdated
        {
            [ProtoMember(1)]
            public readonly ulong DeviceId;

            [ProtoMember(2)]
            public readonly bool MagnetSensed;

            /// <summary>
            /// InterruptCount is a byte, so it spans 0–255; a larger count cannot be carried as is.
            /// </summary>
            [ProtoMember(3)]
            public readonly byte InterruptCount;

            /// <summary>
            /// TimeSpan carries its full System prefix because no System namespace is imported
            /// here.
            /// </summary>
            [ProtoMember(4)]
            public readonly System.TimeSpan LastChanged;

            private HallEffectStatusUpdated()
            { }

            public HallEffectStatusUpdated(ulong deviceId, bool magnetSensed, byte interruptCount, System.TimeSpan lastChanged)
            {
                DeviceId = deviceId;
                MagnetSensed = magnetSensed;
                InterruptCount = interruptCount;
                LastChanged = lastChanged;
            }
        }
    }
}
