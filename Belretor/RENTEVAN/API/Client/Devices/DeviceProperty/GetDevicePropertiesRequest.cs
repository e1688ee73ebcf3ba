using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Messaging;
using Belretor.RENTEVAN.Common.Identifiers;

namespace Belretor.RENTEVAN.API.Client.Devices.DeviceProperty
{
    /// <summary>
    /// Request for retrieve all cached propertys for the specified device.
    /// </summary>
    public class GetDevicePropertiesRequest :
        ApiMessageBase,
        IOutgoingRequest<GetDevicePropertiesResponse>
    {
        /// <summary>
        /// ID of the device whose propertys are being requested.
        /// </summary>
        public DeviceId DeviceId { get; }

        /// <summary>
        /// Create a new request for device propertys.
        /// </summary>
        /// <param name="deviceId">The ID of the device to retrieve property for.</param>
        public GetDevicePropertiesRequest(DeviceId deviceId)
        {
            // The device ID is not checked here, unlike the priority and mode requests, so a
            // default ID passes through to the backend.
            DeviceId = deviceId;
        }
    }
}
