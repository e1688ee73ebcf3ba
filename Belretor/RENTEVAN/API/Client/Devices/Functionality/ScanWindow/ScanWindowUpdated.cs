/*
 * Success notice for a scan window change under ISetDeviceFunctionalitySucceed, holding the device
 * id and window size; its constructor does no Ensure checks, so the 5 to 95 range is not applied
 * here.
 */
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Messaging;
using Belretor.RENTEVAN.Common;
using Belretor.RENTEVAN.Common.Validation;

namespace Belretor.RENTEVAN.API.Client.Devices.Functionality.ScanWindow {
    public class ScanWindowUpdated : ApiMessageBase, ISetDeviceFunctionalitySucceed {
        public DeviceId Id { get; }

        public byte WindowSize { get; }
        internal ScanWindowUpdated(DeviceId id, byte windowSize) {
            Id = id;
            WindowSize = windowSize;
        }
    }
}
