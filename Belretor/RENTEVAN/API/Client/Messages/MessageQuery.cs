/*
 * Immutable filter used by FindMessages in which each criterion is optional; a null member is a
 * criterion the builder left unset.
 */
using Belretor.RENTEVAN.API.Common;

namespace Belretor.RENTEVAN.API.Client.Messages
{
    public sealed class MessageQuery
    {
        public DeviceId? DeviceId { get; }
        public MessageStatus? Status { get; }

        internal MessageQuery(DeviceId? deviceId, MessageStatus? status)
        {
            DeviceId = deviceId;
            Status = status;
        }

        /// <summary>
        /// With neither criterion set, this gives "Id: '&lt;no value&gt;', Status: '&lt;no
        /// value&gt;'"; values that are set use their own ToString.
        /// </summary>
        public override string ToString()
        {
            return $"Id: '{DeviceId?.ToString() ?? "<no value>"}', Status: '{Status?.ToString() ?? "<no value>"}'";
        }
    }
}
