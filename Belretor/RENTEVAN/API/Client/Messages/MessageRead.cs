/*
 * Event carrying only the id of the device whose message was read; its constructor is internal.
 */
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Messaging;
using Belretor.RENTEVAN.Common;

namespace Belretor.RENTEVAN.API.Client.Messages
{
    public class MessageRead : ApiMessageBase, IEvent
    {
        public DeviceId DeviceId { get; }

        internal MessageRead(DeviceId deviceId) : base()
        {
            DeviceId = deviceId;
        }
    }
}
