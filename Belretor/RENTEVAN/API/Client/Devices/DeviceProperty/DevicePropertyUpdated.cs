using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Messaging;
using Belretor.RENTEVAN.Common.Identifiers;

namespace Belretor.RENTEVAN.API.Client.Devices.DeviceProperty
{
    /// <summary>
    /// Event indicating a device has received a property update.
    /// </summary>
    public class DevicePropertyUpdated : ApiMessageBase, IEvent
    {
        /// <summary>
        /// ID of the device whose property has been updated.
        /// </summary>
        public DeviceId DeviceId { get; }

        /// <summary>
        /// The property id.
        /// </summary>
        public Identifier Property { get; }

        /// <summary>
        /// The new data.
        /// </summary>
        public byte[] Value { get; }

        /// <summary>
        /// Create a new update event.
        /// </summary>
        /// <param name="deviceId"></param>
        /// <param name="property"></param>
        /// <param name="value"></param>
        public DevicePropertyUpdated(DeviceId deviceId, Identifier property, byte[] value)
        {
            DeviceId = deviceId;
            Property = property;
            // The value array is stored by reference and not copied.
            Value = value;
        }
    }
}
