/*
 * Immutable event holding a device's signed-byte signal value together with its parent device id
 * and its SignalChannel; only code in this assembly can construct it.
 */
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Messaging;

namespace Belretor.RENTEVAN.API.Client.Devices {
    public class DeviceSignalUpdated : ApiMessageBase, IEvent {
        public DeviceId Id { get; }

        public DeviceId ParentId { get; }

        public sbyte Signal { get; }

        public SignalChannel Channel { get; }


        internal DeviceSignalUpdated(DeviceId id, DeviceId parentId, sbyte signal, SignalChannel channel) {
            Id = id;
            ParentId = parentId;
            Signal = signal;
            Channel = channel;
        }
    }
}
