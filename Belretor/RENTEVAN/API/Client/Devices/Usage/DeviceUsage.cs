/*
 * Usage record for one device: whether it is in use, when that flag last changed and when the
 * record was updated. The constructor takes inUseChangedAt before updated, which is the reverse of
 * the property order.
 */
using System;
using Belretor.RENTEVAN.API.Common;

namespace Belretor.RENTEVAN.API.Client.Devices.Usage {
    public class DeviceUsage {
        public DeviceId DeviceId { get; }

        public bool InUse { get; }

        public DateTime Updated { get; }

        public DateTime InUseChangedAt { get; }

        internal DeviceUsage(DeviceId deviceId, bool inUse, DateTime inUseChangedAt, DateTime updated) {
            DeviceId = deviceId;
            InUse = inUse;
            Updated = updated;
            InUseChangedAt = inUseChangedAt;
        }
    }
}
