/*
 * Turns a scan-window-updated DTO into a ScanWindowUpdated event. The base constructor receives
 * the protocol message id and the subscription event number for a completed window update.
 */
using Belretor.RENTEVAN.Protocol.Client.Protocol;
using Belretor.RENTEVAN.API.Core.Subscriptions;
using Belretor.RENTEVAN.Protocol.Client.Dto;


namespace Belretor.RENTEVAN.API.Client.Internal.Subscriptions.Formatters
{
    using Belretor.RENTEVAN.API.Client.Devices.Functionality.ScanWindow;
    using Belretor.RENTEVAN.API.Common;

    using ClientDeviceFunctionalityDtos = Belretor.RENTEVAN.Protocol.Client.Dto.ClientDeviceFunctionalityDtos;

    internal class ScanWindowUpdatedFormatter : SubscriptionFormatter<ScanWindowUpdated, ClientDeviceFunctionalityDtos.ScanWindowUpdated>
    {
        public ScanWindowUpdatedFormatter()
            : base(ClientMessageId.DEVICE_SCAN_WINDOW_UPDATED, (ushort)SubscriptionEventType.DeviceScanWindowUpdated)
        {
        }

        protected override ScanWindowUpdated CreateEvent(ClientDeviceFunctionalityDtos.ScanWindowUpdated dto)
        {
            // Only the beacon id and window size are carried over, and the window size is not
            // checked against any range.
            return new ScanWindowUpdated(new DeviceId(dto.BeaconId), dto.WindowSize);
        }
    }
}
