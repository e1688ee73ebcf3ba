using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Messaging;
using Belretor.RENTEVAN.Common.Identifiers;

namespace Belretor.RENTEVAN.API.Client.Devices.DeviceProperty
{
    /// <summary>
    /// Event sent in response to a successful <see cref="WriteDevicePropertyRequest"/>.
    /// </summary>
    public class WriteDevicePropertyComplete : ApiMessageBase, IEvent
    {
        /// <summary>
        /// The device referenced by the supporting request.
        /// </summary>
        public DeviceId DeviceId { get; }

        /// <summary>
        /// Propery being written.
        /// </summary>
        public Identifier Property { get; }
        /// <summary>
        /// Internal: these events are only created inside this library.
        /// </summary>
        internal WriteDevicePropertyComplete(DeviceId deviceId, Identifier property)
        {
            DeviceId = deviceId;
            Property = property;
        }
    }
}
