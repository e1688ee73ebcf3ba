using System;
using System.Collections.Generic;
using System.Linq;
using Veltelio.IndoorPositioningSystem.Host.SmuxClient;
using Veltelio.UnityWebService.Client;

namespace Veltelio.IndoorPositioning
{
    /// <summary>
    /// An update sent to the streaming sessions that follow a device; Name tells its kind,
    /// Recipients the web sessions it goes to.
    /// </summary>
    public class StreamUpdate
    {
        public StreamUpdate(string name)
        {
            Name = name;
        }

        public string Name { get; }
        public List<Guid> Recipients { get; set; } = new List<Guid>();
    }

    /// <summary>
    /// The open streaming sessions (web and telnet), each following some devices for some kinds of update.
    /// </summary>
    public static class StreamingSubscriptions
    {
        private static readonly List<StreamSession> Sessions = new List<StreamSession>();

        public static void Add(StreamSession session)
        {
            lock (Sessions)
            {
                Sessions.Add(session);
            }
        }

        /// <summary>
        /// Ends the session with this id; false when there was none.
        /// </summary>
        public static bool Remove(Guid sessionId)
        {
            lock (Sessions)
            {
                return Sessions.RemoveAll(s => s.SessionId == sessionId) > 0;
            }
        }

        /// <summary>
        /// The live sessions that follow this device for this kind of update; dead sessions are dropped.
        /// </summary>
        public static SessionCollection For(Guid deviceId, StreamingTarget.ListenType type)
        {
            lock (Sessions)
            {
                Sessions.RemoveAll(s => s.Dead);
                return new SessionCollection(Sessions
                    .Where(s => s.Devices.Any(d => d.DeviceId == deviceId && d.Type != null && d.Type.Contains(type)))
                    .ToList());
            }
        }
    }

    /// <summary>
    /// The kinds of stream update the engine sends.
    /// </summary>
    public static class Events
    {
        public class SignalUpdate : StreamUpdate
        {
            public SignalUpdate() : base(nameof(SignalUpdate))
            {
            }

            public Guid DeviceId { get; set; }
            public string BeaconId { get; set; }
            public string BeaconName { get; set; }
            public double Signal { get; set; }
            public DateTime TimeUtc { get; set; }
        }

        /// <summary>
        /// What one position calculation of a tracker saw and decided, step by step.
        /// </summary>
        public class CalculationUpdate : StreamUpdate
        {
            public CalculationUpdate(Guid deviceId) : base(nameof(CalculationUpdate))
            {
                DeviceId = deviceId;
            }

            public Guid DeviceId { get; set; }
            public DateTime TimeUtc { get; set; }
            public List<string> Readings { get; set; } = new List<string>();
            public string Position { get; set; }
            public string CalculatedZone { get; set; }
            public string Zone { get; set; }
            public List<string> Notes { get; set; } = new List<string>();
        }

        public class DeviceUpdate : StreamUpdate
        {
            public DeviceUpdate() : base(nameof(DeviceUpdate))
            {
            }

            public Guid DeviceId { get; set; }
            public string Zone { get; set; }
            public string Position { get; set; }
            public List<string> Alarms { get; set; }
        }

        public class MountedDeviceInput : StreamUpdate
        {
            public MountedDeviceInput() : base(nameof(StreamingTarget.ListenType.ClimaxMountedDeviceInput))
            {
            }

            public Guid DeviceId { get; set; }
            public string Action { get; set; }
            public string Type { get; set; }
        }

        /// <summary>
        /// A beacon's battery as reported by the backend.
        /// </summary>
        public class BeaconBatteryUpdate
        {
            public string Id { get; set; }
            public int BatteryPercentage { get; set; }
            public DateTime TimeUtc { get; set; }
        }
    }

    /// <summary>
    /// The state of an event in a zone or on a device, who set it (mounted device, tracker,
    /// controller, traffic server, Unity) and when.
    /// </summary>
    public class EventStateAndSource
    {
        public AlarmStateCodes State { get; set; }
        public string Source { get; set; }
        public Guid? SourceDeviceId { get; set; }
        public DateTime TimeUtc { get; set; }
    }
}
