/*
 * Payload with one TrackingStarted flag, which stays false unless set.
 */
namespace Veltelio.IndoorPositioningSystem.Host.SmuxClient
{
    public class DeviceTrackingResponse
    {
        public bool TrackingStarted { get; set; }
    }
}
