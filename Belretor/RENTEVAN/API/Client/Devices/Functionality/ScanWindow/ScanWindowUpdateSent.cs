/*
 * Marks a scan window change as sent under ISetDeviceFunctionalitySent, carrying the device id and
 * window size but no reason or metadata.
 */
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Messaging;

namespace Belretor.RENTEVAN.API.Client.Devices.Functionality.ScanWindow {
    public class ScanWindowUpdateSent : ApiMessageBase, ISetDeviceFunctionalitySent {
        public DeviceId Id { get; }

        public byte WindowSize { get; }

        internal ScanWindowUpdateSent(DeviceId id, byte windowSize) {
            Id = id;
            WindowSize = windowSize;
        }
    }
}
