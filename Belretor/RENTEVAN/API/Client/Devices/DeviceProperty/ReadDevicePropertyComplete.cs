using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Messaging;
using Belretor.RENTEVAN.Common.Identifiers;

namespace Belretor.RENTEVAN.API.Client.Devices.DeviceProperty
{
    /// <summary>
    /// Event sent in response to a successful <see cref="ReadDevicePropertyRequest"/>.
    /// </summary>
    public class ReadDevicePropertyComplete : ApiMessageBase, IEvent
    {
        /// <summary>
        /// The device referenced by the supporting request.
        /// </summary>
        public DeviceId DeviceId { get; }

        /// <summary>
        /// Property requested.
        /// </summary>
        public Identifier Property { get; }

        /// <summary>
        /// The read value.
        /// </summary>
        public byte[] Value { get; }

        /// <summary>
        /// Create a new completion event.
        /// </summary>
        /// <param name="deviceId"></param>
        /// <param name="property"></param>
        /// <param name="value"></param>
        public ReadDevicePropertyComplete(DeviceId deviceId, Identifier property, byte[] value)
        {
            DeviceId = deviceId;
            Property = property;
            // The value array is stored by reference and not copied.
            Value = value;
        }
    }
}
