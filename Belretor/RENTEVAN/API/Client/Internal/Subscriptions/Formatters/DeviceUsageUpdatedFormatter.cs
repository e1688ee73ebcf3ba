/*
 * Builds a DeviceUsageUpdated event from the usage Updated DTO, bound to DEVICE_USAGE_UPDATED;
 * Updated resolves through the static import of ClientDeviceUsageDtos.
 */
using Belretor.RENTEVAN.Protocol.Client.Protocol;
using Belretor.RENTEVAN.API.Client.Devices.Usage;
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Core.Subscriptions;
using Belretor.RENTEVAN.Common.Utils;
using Belretor.RENTEVAN.Protocol.Client.Dto;
using static Belretor.RENTEVAN.Protocol.Client.Dto.ClientDeviceUsageDtos;
using Belretor.RENTEVAN.Protocol.Core.Dto;

namespace Belretor.RENTEVAN.API.Client.Internal.Subscriptions.Formatters
{
    internal class DeviceUsageUpdatedFormatter : SubscriptionFormatter<DeviceUsageUpdated, Updated>
    {
        public DeviceUsageUpdatedFormatter() 
            : base(ClientMessageId.DEVICE_USAGE_UPDATED, (ushort) SubscriptionEventType.DeviceUsageUpdated)
        {
        }

        protected override DeviceUsageUpdated CreateEvent(Updated dto)
        {
            // The in-use flag passes through as received, and its change time is converted with
            // FromDto, next to the wrapped device id.
            return new DeviceUsageUpdated(new DeviceId(dto.DeviceId), dto.InUse, dto.InUseChangedAt.FromDto());
        }
    }
}
