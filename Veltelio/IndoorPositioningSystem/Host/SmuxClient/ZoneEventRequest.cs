/*
 * Shape of the JSON payload in a zone_event_request message; SequenceNumberForAck is echoed back
 * in the ack_request reply.
 */
using System;
using Veltelio.UnityWebService.Client;

namespace Veltelio.IndoorPositioningSystem.Host.SmuxClient
{
    public class ZoneEventRequest
    {
        public Guid ZoneId { get; set; }

        public AlarmStateCodes EventState { get; set; }

        public Guid? DeviceId { get; set; }

        public AlarmTypeCodes EventType { get; set; }

        public string SequenceNumberForAck { get; set; }
    }
}
