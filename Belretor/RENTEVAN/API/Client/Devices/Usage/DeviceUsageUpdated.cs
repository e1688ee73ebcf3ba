/*
 * Event reporting a device's in-use flag together with the time it changed; unlike DeviceUsage it
 * carries no separate Updated timestamp.
 */
using System;
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Messaging;

namespace Belretor.RENTEVAN.API.Client.Devices.Usage {
    public class DeviceUsageUpdated : ApiMessageBase, IEvent {
        public DeviceId DeviceId { get; }

        public bool InUse { get; }

        public DateTime InUseChangedAt { get; }


        internal DeviceUsageUpdated(DeviceId deviceId, bool inUse, DateTime inUseChangedAt)  {
            DeviceId = deviceId;
            InUse = inUse;
            InUseChangedAt = inUseChangedAt;
        }
    }
}
