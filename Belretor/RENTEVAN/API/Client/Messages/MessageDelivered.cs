/*
 * Event carrying only the device id for a delivered message, built with no metadata argument.
 */
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Messaging;
using Belretor.RENTEVAN.Common;

namespace Belretor.RENTEVAN.API.Client.Messages
{
    public class MessageDelivered : ApiMessageBase, IEvent
    {
        public DeviceId DeviceId { get; }

        internal MessageDelivered(DeviceId deviceId) : base()
        {
            DeviceId = deviceId;
        }
    }
}
