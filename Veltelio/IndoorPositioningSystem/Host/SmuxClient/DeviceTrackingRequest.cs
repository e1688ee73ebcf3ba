/*
 * Names one device by Guid and a TimeSpan for which it is to be tracked.
 */
using System;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json;

namespace Veltelio.IndoorPositioningSystem.Host.SmuxClient
{
    public class DeviceTrackingRequest
    {
        public Guid DeviceId { get; set; }

        public TimeSpan TrackingTimeSpan { get; set; }
    }
}
