using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Messaging;
using Belretor.RENTEVAN.Common.Identifiers;

namespace Belretor.RENTEVAN.API.Client.Devices.DeviceProperty
{
    /// <summary>
    /// Event indicating a requested property write failed.
    /// </summary>
    public class WriteDevicePropertyFailed : ApiMessageBase, IEvent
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
        /// The property being written.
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
        /// Reason values start at 1, so a default of 0 is not a named reason.
        /// </summary>
        internal WriteDevicePropertyFailed(DeviceId deviceId, Identifier property, FailReason reason, int deviceResultCode)
        {
            DeviceId = deviceId;
            Property = property;
            Reason = reason;
            DeviceResultCode = deviceResultCode;
        }
    }
}
