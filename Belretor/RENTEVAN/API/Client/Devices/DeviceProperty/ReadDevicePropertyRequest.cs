using System;

using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Messaging;
using Belretor.RENTEVAN.Common.Identifiers;

namespace Belretor.RENTEVAN.API.Client.Devices.DeviceProperty
{
    /// <summary>
    /// Request for the backend to read the specified device property.
    /// </summary>
    public class ReadDevicePropertyRequest :
        ApiMessageBase,
        IOutgoingRequest<ReadDevicePropertyResponse>
    {
        /// <summary>
        /// ID of the device to get property from.
        /// </summary>
        public DeviceId DeviceId { get; }

        /// <summary>
        /// Type of property being read.
        /// </summary>
        public Identifier Property { get; }

        /// <summary>
        /// The priority of this message.  If the device has multi-priority features, this will affect the method used to communicate with it.
        /// </summary>
        public MtMessagePriority Priority { get; }

        /// <summary>
        /// Create a new request.
        /// </summary>
        /// <param name="deviceId"></param>
        /// <param name="property"></param>
        /// <param name="priority"></param>
        public ReadDevicePropertyRequest(DeviceId deviceId, Identifier property, MtMessagePriority priority)
        {
            DeviceId = deviceId;
            Property = property;
            // Priority is stored without any check; its effect depends on whether the device
            // supports multiple priorities.
            Priority = priority;
        }
    }
}
