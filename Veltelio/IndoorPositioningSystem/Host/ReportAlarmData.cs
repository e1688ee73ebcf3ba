/*
 * Data for reporting an alarm: the same trigger value, zone, position, device and proposed event
 * id fields as AlarmTriggerData, without descriptions and with an extra optional ZoneId.
 */
using System;

#pragma warning disable 1591

namespace Veltelio.IndoorPositioningSystem.Host
{
    public class ReportAlarmData
    {
        public double? TriggerValue { get; set; }
        public Guid? TriggerZoneId { get; set; }
        public string TriggerZoneName { get; set; }
        public TriggerAlarmDataGpsCoordinates TriggerPosition { get; set; }
        public Guid? TriggerDeviceId { get; set; }
        public Guid? EventIdProposal { get; set; }
        public Guid? ZoneId { get; set; }
    }
}
