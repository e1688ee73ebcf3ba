using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Messaging;
using Belretor.RENTEVAN.Common.Identifiers;

namespace Belretor.RENTEVAN.API.Client.Devices.DeviceProperty
{
    /// <summary>
    /// Event indicating a requested property read failed.
    /// </summary>
    public class ReadDevicePropertyFailed : ApiMessageBase, IEvent
    {
        /// <summary>
        /// Reasons for failure.
        /// </summary>
        public enum FailReason : byte
        {
            /// <summary>
            /// The device did not respond.
            /// </summary>
            Timeout = 1,

            /// <summary>
            /// The device returned an error.
            /// </summary>
            Error = 2,
        }

        /// <summary>
        /// The device referenced by the supporting request.
        /// </summary>
        public DeviceId DeviceId { get; }

        /// <summary>
        /// Identifies the property requested.
        /// </summary>
        public Identifier Property { get; }

        /// <summary>
        /// The reason for the request having failed.
        /// </summary>
        public FailReason Reason { get; }

        /// <summary>
        /// The device result code.
        /// </summary>
        public int DeviceResultCode { get; }

        /// <summary>
        /// Create a new failure event.
        /// </summary>
        /// <param name="deviceId"></param>
        /// <param name="property"></param>
        /// <param name="reason"></param>
        /// <param name="deviceResultCode"></param>
        public ReadDevicePropertyFailed(DeviceId deviceId, Identifier property, FailReason reason, int deviceResultCode)
        {
            // The reason values start at 1, so a default-initialized reason of 0 matches neither
            // named member.
            DeviceId = deviceId;
            Property = property;
            Reason = reason;
            // The device result code is kept separately from Reason and passed through unchanged.
            DeviceResultCode = deviceResultCode;
        }
    }
}
