using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Messaging;
using Belretor.RENTEVAN.Common.Identifiers;

namespace Belretor.RENTEVAN.API.Client.Devices.DeviceProperty
{
    /// <summary>
    /// Request for retrieve a cached property for the specified device.
    /// </summary>
    public class GetDevicePropertyRequest :
        ApiMessageBase,
        IOutgoingRequest<GetDevicePropertyResponse>
    {
        /// <summary>
        /// ID of the device whose property is being requested.
        /// </summary>
        public DeviceId DeviceId { get; }

        /// <summary>
        /// D of device property being requested.
        /// </summary>
        public Identifier Property { get; }

        /// <summary>
        /// Create a new request for device property.
        /// </summary>
        /// <param name="deviceId">The ID of the device to retrieve property for.</param>
        public GetDevicePropertyRequest(DeviceId deviceId, Identifier property)
        {
            // Neither ID is validated here.
            DeviceId = deviceId;
            Property = property;
        }
    }
}
