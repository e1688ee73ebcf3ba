using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Messaging;
using Belretor.RENTEVAN.Common.Identifiers;

namespace Belretor.RENTEVAN.API.Client.Devices.DeviceProperty
{
    /// <summary>
    /// Event indicating a local change to a device property.
    /// </summary>
    /// <remarks>
    /// This event is simply a local notification that a property has changed in the SDK, and has been signed to everyone using that
    /// SDK instance.  The <see cref="DevicePropertyUpdated"/> event will be sent after an acknowledgement is received from the device.
    /// </remarks>
    public class DevicePropertyChanged : ApiMessageBase, IEvent
    {
        /// <summary>
        /// Device owning the property being changed.
        /// </summary>
        public DeviceId DeviceId { get; }

        /// <summary>
        /// The property being changed.
        /// </summary>
        public Identifier Property { get; }

        /// <summary>
        /// The new value.
        /// </summary>
        public byte[] Value { get; }

        /// <summary>
        /// This event comes before any acknowledgement from the device. Do not treat it as
        /// confirmation; wait for DevicePropertyUpdated for that.
        /// </summary>
        public DevicePropertyChanged(DeviceId deviceId, Identifier property, byte[] value)
        {
            DeviceId = deviceId;
            Property = property;
            // The value array is stored as given and shared with whoever built the event.
            Value = value;
        }
    }
}
