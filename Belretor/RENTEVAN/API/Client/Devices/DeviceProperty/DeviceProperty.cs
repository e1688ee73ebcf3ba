using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.Common.Identifiers;

namespace Belretor.RENTEVAN.API.Client.Devices.DeviceProperty
{
    /// <summary>
    /// Describes the value of a device property.
    /// </summary>
    public class DeviceProperty
    {
        /// <summary>
        /// The ID of the device owning the property.
        /// </summary>
        public DeviceId DeviceId { get; }

        /// <summary>
        /// The ID of the property.
        /// </summary>
        public Identifier Property { get; }

        /// <summary>
        /// The property value.
        /// </summary>
        public byte[] Value { get; }

        /// <summary>
        /// Create a new device property.
        /// </summary>
        /// <param name="deviceId"></param>
        /// <param name="property"></param>
        /// <param name="value"></param>
        public DeviceProperty(DeviceId deviceId, Identifier property, byte[] value)
        {
            // The value array is stored by reference and not copied, so the caller and this object
            // share the same bytes.
            DeviceId = deviceId;
            Property = property;
            Value = value;
        }
    }
}
