using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Messaging;
using Belretor.RENTEVAN.Common.Identifiers;

namespace Belretor.RENTEVAN.API.Client.Devices.DeviceProperty
{
    /// <summary>
    /// Request for the backend to put the specified device property.
    /// </summary>
    public class WriteDevicePropertyRequest :
        ApiMessageBase,
        IOutgoingRequest<WriteDevicePropertyResponse>
    {
        /// <summary>
        /// ID of the device to write the property to.
        /// </summary>
        public DeviceId DeviceId { get; }

        /// <summary>
        /// Identifies the property to write.
        /// </summary>
        public Identifier Property { get; }

        /// <summary>
        /// The priority of this message.  If the device has multi-priority features, this will affect the method used to communicate 
        /// with it.
        /// </summary>
        public MtMessagePriority Priority { get; }

        /// <summary>
        /// The value to write.
        /// </summary>
        public byte[] Value { get; }

        /// <summary>
        /// Create a new request.
        /// </summary>
        /// <param name="deviceId"></param>
        /// <param name="property"></param>
        /// <param name="priority"></param>
        /// <param name="value"></param>
        public WriteDevicePropertyRequest(DeviceId deviceId, Identifier property, MtMessagePriority priority, byte[] value)
        {
            DeviceId = deviceId;
            Property = property;
            Priority = priority;
            // The value array is stored by reference, so changing it later alters the payload.
            Value = value;
        }
    }
}
