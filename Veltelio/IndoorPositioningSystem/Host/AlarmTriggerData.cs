/*
 * Plain data for what set off an alarm: an optional value, zone id and name, device, position and
 * proposed event id, plus free-text descriptions. TriggerAlarmDataGpsCoordinates holds the
 * latitude and longitude pair used as the position.
 */
using System;
using System.Collections.Generic;


namespace Veltelio.IndoorPositioningSystem.Host
{
    public class AlarmTriggerData
    {
        public double? TriggerValue { get; set; }
        public Guid? TriggerZoneId { get; set; }
        public string TriggerZoneName { get; set; }
        public TriggerAlarmDataGpsCoordinates TriggerPosition { get; set; }
        public Guid? TriggerDeviceId { get; set; }
        public Guid? EventIdProposal { get; set; }
        public List<string> Descriptions { get; set; }
    }

    public class TriggerAlarmDataGpsCoordinates
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }
}
