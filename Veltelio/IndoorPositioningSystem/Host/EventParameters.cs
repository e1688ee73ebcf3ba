/*
 * Converts one zone's alarm settings, as read from the project API, into the EventSettings shape.
 * The constructor copies the device, zone and alarm type and builds an EventSettings from the
 * enabled flag, delay and timers. Map translates each timer's day flags between the two day enums.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Veltelio.UnityWebService.Client;
using Veltelio.Utils.CommonStd.EventSettings;

#pragma warning disable 1591

namespace Veltelio.IndoorPositioningSystem.Host
{
    public class EventParameters
    {
        /// <summary>
        /// DeviceId may be null, while ZoneId is required. A null timer list gives Timers null
        /// rather than an empty list, and a timer with null DeviceSets passes null on to
        /// ActiveTimer.
        /// </summary>
        public EventParameters(Guid? deviceId, Guid zoneId, bool enabled, AlarmTypeCodes alarmType, TimeSpan activationDelay, IEnumerable<ActiveTimer> timerParameters)
        {
            DeviceId = deviceId;
            ZoneId = zoneId;
            AlarmType = alarmType;
            EventSettings = new EventSettings
            {
                EventEnabled = enabled,
                ActivationDelay = activationDelay,
                Timers = timerParameters?.Select(t => new EventSettings.ActiveTimer(Map(t.Days), t.StartTime, t.EndTime, t.Zones, t.DeviceSets?.ToArray())).ToList()
            };
        }

        public Guid? DeviceId { get; set; }

        public Guid ZoneId { get; set; }

        public AlarmTypeCodes AlarmType { get; set; }

        public EventSettings EventSettings { get; set; }

        /// <summary>
        /// Copies each day by name rather than casting, so the two enums need not share numeric
        /// values. For example, Monday | Friday maps to the target Monday | Friday.
        /// </summary>
        private EventSettings.ActiveTimer.TimerDays Map(TimerDays? flags)
        {
            // A missing value means every day, Monday through Sunday.
            if (!flags.HasValue)
                return EventSettings.ActiveTimer.TimerDays.Monday | EventSettings.ActiveTimer.TimerDays.Tuesday |
                       EventSettings.ActiveTimer.TimerDays.Wednesday | EventSettings.ActiveTimer.TimerDays.Thursday |
                       EventSettings.ActiveTimer.TimerDays.Friday | EventSettings.ActiveTimer.TimerDays.Saturday |
                       EventSettings.ActiveTimer.TimerDays.Sunday;

            // Starts with no days, so a value with no day flags set maps to 0.
            var map = (EventSettings.ActiveTimer.TimerDays)0;

            if (flags.Value.HasFlag(TimerDays.Monday))
                map |= EventSettings.ActiveTimer.TimerDays.Monday;
            if (flags.Value.HasFlag(TimerDays.Tuesday))
                map |= EventSettings.ActiveTimer.TimerDays.Tuesday;
            if (flags.Value.HasFlag(TimerDays.Wednesday))
                map |= EventSettings.ActiveTimer.TimerDays.Wednesday;
            if (flags.Value.HasFlag(TimerDays.Thursday))
                map |= EventSettings.ActiveTimer.TimerDays.Thursday;
            if (flags.Value.HasFlag(TimerDays.Friday))
                map |= EventSettings.ActiveTimer.TimerDays.Friday;
            if (flags.Value.HasFlag(TimerDays.Saturday))
                map |= EventSettings.ActiveTimer.TimerDays.Saturday;
            if (flags.Value.HasFlag(TimerDays.Sunday))
                map |= EventSettings.ActiveTimer.TimerDays.Sunday;
            return map;
        }
    }
}
