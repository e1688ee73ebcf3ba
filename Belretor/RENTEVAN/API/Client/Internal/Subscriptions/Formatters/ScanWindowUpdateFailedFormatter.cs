/*
 * Turns a scan-window update failure DTO into a ScanWindowUpdateFailed event. The constructor
 * passes the base the protocol message id and the subscription event number for this failure.
 */
using Belretor.RENTEVAN.Protocol.Client.Protocol;
using Belretor.RENTEVAN.API.Core.Subscriptions;
using Belretor.RENTEVAN.Protocol.Client.Dto;


namespace Belretor.RENTEVAN.API.Client.Internal.Subscriptions.Formatters
{
    using Belretor.RENTEVAN.API.Client.Devices.Functionality.ScanWindow;
    using Belretor.RENTEVAN.API.Common;

    using ClientDeviceFunctionalityDtos = Belretor.RENTEVAN.Protocol.Client.Dto.ClientDeviceFunctionalityDtos;

    internal class ScanWindowUpdateFailedFormatter : SubscriptionFormatter<ScanWindowUpdateFailed, ClientDeviceFunctionalityDtos.ScanWindowUpdateFailed>
    {
        public ScanWindowUpdateFailedFormatter()
            : base(ClientMessageId.DEVICE_SCAN_WINDOW_UPDATE_FAILED, (ushort)SubscriptionEventType.DeviceScanWindowUpdateFailed)
        {
        }

        protected override ScanWindowUpdateFailed CreateEvent(ClientDeviceFunctionalityDtos.ScanWindowUpdateFailed dto)
        {
            // The beacon id becomes the DeviceId. The reason uses a plain numeric cast, unlike the
            // antenna and set-lock failure formatters, which convert the same reason type through
            // Enumeration.Cast.
            return new ScanWindowUpdateFailed(new DeviceId(dto.BeaconId), dto.WindowSize, (Devices.Functionality.FailOperationReason)dto.Reason);
        }
    }
}
