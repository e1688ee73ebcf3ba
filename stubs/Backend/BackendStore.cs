// The stand-in backend's state, loaded from a JSON file (stubs/backend-store.json): the connect
// key it accepts, the version it reports, and the gateways, beacons, devices, alarms, relay
// entries, messages, zones, sensor readings and GPIO pins it answers requests from. Requests that
// change something change it here, so a later read sees the change.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace Stubs.Backend
{
    public class BackendStore
    {
        public string Key { get; set; }
        public string ServerVersion { get; set; }
        public List<StoredGateway> Gateways { get; set; } = new List<StoredGateway>();
        public List<StoredDevice> Beacons { get; set; } = new List<StoredDevice>();
        public List<StoredDevice> Devices { get; set; } = new List<StoredDevice>();
        public List<StoredAlarm> Alarms { get; set; } = new List<StoredAlarm>();
        public List<StoredCounter> AlarmCounters { get; set; } = new List<StoredCounter>();
        public List<StoredRelayEntry> RelayEntries { get; set; } = new List<StoredRelayEntry>();
        public List<StoredMessage> Messages { get; set; } = new List<StoredMessage>();
        public List<StoredZone> Zones { get; set; } = new List<StoredZone>();
        public List<StoredReading> Readings { get; set; } = new List<StoredReading>();
        public List<StoredGpioPin> GpioPins { get; set; } = new List<StoredGpioPin>();

        public static BackendStore Load(string path)
        {
            return JsonConvert.DeserializeObject<BackendStore>(File.ReadAllText(path));
        }

        public StoredDevice Device(ulong id) => Devices.FirstOrDefault(d => d.Id == id);
        public StoredDevice Beacon(ulong id) => Beacons.FirstOrDefault(b => b.Id == id);
        public StoredDevice DeviceOrBeacon(ulong id) => Device(id) ?? Beacon(id);
        public StoredAlarm Alarm(ulong deviceId) => Alarms.FirstOrDefault(a => a.DeviceId == deviceId);
        public StoredZone Zone(Guid id) => Zones.FirstOrDefault(z => z.Id == id);
        public StoredReading Reading(ulong deviceId, string kind) => Readings.FirstOrDefault(r => r.DeviceId == deviceId && r.Kind == kind);
        public StoredGpioPin GpioPin(ulong deviceId, int pin) => GpioPins.FirstOrDefault(p => p.DeviceId == deviceId && p.Pin == pin);
    }

    public class StoredGateway
    {
        public ulong Id { get; set; }
        public string ApiVersion { get; set; }
        public bool Connected { get; set; } = true;
    }

    /// <summary>
    /// A beacon (relay) or a device (tag); Connected false means there is no route to it.
    /// </summary>
    public class StoredDevice
    {
        public ulong Id { get; set; }
        public ulong ParentId { get; set; }
        public ulong GatewayId { get; set; }
        public bool Connected { get; set; } = true;
        public byte BatteryLevel { get; set; }
        public int? ModelNumber { get; set; }
        public byte Mode { get; set; }
        public string Firmware { get; set; }
        public string Hardware { get; set; }
        public byte Lock { get; set; }
        public DateTime LastActive { get; set; }
        public byte ScanWindow { get; set; }
        public byte Antenna { get; set; }
        public byte RelayState { get; set; }
        public bool Priority { get; set; }
        public int ProfileId { get; set; }
        public byte[] ProfileParameter { get; set; }
        public DateTime? ProfileUpdated { get; set; }
        public bool InUse { get; set; }
        public DateTime InUseChangedAt { get; set; }
        public DateTime UsageUpdated { get; set; }
        public byte RiserMode { get; set; }
        public byte AccelerationCount { get; set; }
        public byte[] LightsOn { get; set; } = new byte[0];

        /// <summary>
        /// Device properties: property id (hex) to value (hex).
        /// </summary>
        public Dictionary<string, string> Properties { get; set; } = new Dictionary<string, string>();
    }

    public class StoredAlarm
    {
        public ulong DeviceId { get; set; }
        public bool Raised { get; set; }
        public bool ForceCleared { get; set; }
        public DateTime LastChanged { get; set; }
    }

    public class StoredCounter
    {
        public ulong DeviceId { get; set; }
        public string CounterId { get; set; }
        public int Value { get; set; }
    }

    public class StoredRelayEntry
    {
        public ulong RelayId { get; set; }
        public ulong EntryId { get; set; }
        public sbyte SignalRadius { get; set; }
        public byte Priority { get; set; }
        public TimeSpan OnEnterDelay { get; set; }
        public byte OnEnterAction { get; set; }
        public TimeSpan OnLeaveDelay { get; set; }
        public byte OnLeaveAction { get; set; }
    }

    public class StoredMessage
    {
        public ulong DeviceId { get; set; }
        public string Text { get; set; }
        public int Status { get; set; }
        public DateTime? SentTime { get; set; }
        public DateTime? DeliveredTime { get; set; }
        public DateTime? ReadTime { get; set; }
    }

    public class StoredZone
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public DateTime Created { get; set; }
        public DateTime Modified { get; set; }
        public List<StoredZoneBeacon> Beacons { get; set; } = new List<StoredZoneBeacon>();
    }

    public class StoredZoneBeacon
    {
        public ulong Id { get; set; }
        public int Radius { get; set; }
        public DateTime Added { get; set; }
    }

    /// <summary>
    /// The last reading of one sensor; Kind is temperature, humidity or pressure.
    /// </summary>
    public class StoredReading
    {
        public ulong DeviceId { get; set; }
        public string Kind { get; set; }
        public double Value { get; set; }
        public DateTime Updated { get; set; }
    }

    public class StoredGpioPin
    {
        public ulong DeviceId { get; set; }
        public int Pin { get; set; }
        public byte Config { get; set; }
        public byte Level { get; set; }
        public DateTime LastTransition { get; set; }
        public DateTime LastUpdate { get; set; }
    }
}
