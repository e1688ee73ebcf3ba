/*
 * Carries one device Guid as the only property of a request payload.
 */
using System;

namespace Veltelio.IndoorPositioningSystem.Host.SmuxClient
{
    public class BounceBeaconRequest
    {
        public Guid DeviceId { get; set; }
    }
}
