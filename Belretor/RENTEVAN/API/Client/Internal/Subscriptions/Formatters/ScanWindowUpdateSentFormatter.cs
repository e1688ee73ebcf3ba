/*
 * Turns a scan-window-update-sent DTO into a ScanWindowUpdateSent event. The constructor gives the
 * base formatter the protocol message id and the subscription event number that mark the request
 * as sent.
 */
using Belretor.RENTEVAN.Protocol.Client.Protocol;
using Belretor.RENTEVAN.API.Core.Subscriptions;
using Belretor.RENTEVAN.Protocol.Client.Dto;


namespace Belretor.RENTEVAN.API.Client.Internal.Subscriptions.Formatters
{
    using Belretor.RENTEVAN.API.Client.Devices.Functionality.ScanWindow;
    using Belretor.RENTEVAN.API.Common;

    using ClientDeviceFunctionalityDtos = Belretor.RENTEVAN.Protocol.Client.Dto.ClientDeviceFunctionalityDtos;

    internal class ScanWindowUpdateSentFormatter : SubscriptionFormatter<ScanWindowUpdateSent, ClientDeviceFunctionalityDtos.ScanWindowUpdateSent>
    {
        public ScanWindowUpdateSentFormatter()
            : base(ClientMessageId.DEVICE_SCAN_WINDOW_UPDATE_SENT, (ushort)SubscriptionEventType.DeviceScanWindowUpdateSent)
        {
        }

        protected override ScanWindowUpdateSent CreateEvent(ClientDeviceFunctionalityDtos.ScanWindowUpdateSent dto)
        {
            // The beacon id is wrapped as a DeviceId and the window size passes through unchanged,
            // just as in the updated and failed variants.
            return new ScanWindowUpdateSent(new DeviceId(dto.BeaconId), dto.WindowSize);
        }
    }
}
