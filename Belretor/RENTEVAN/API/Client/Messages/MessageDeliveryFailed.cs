/*
 * Event for a message that could not be delivered, giving the device id and a
 * MessageDeliveryFailedReason; the constructor is internal, so only this assembly creates it.
 */
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Messaging;
using Belretor.RENTEVAN.Common;

namespace Belretor.RENTEVAN.API.Client.Messages
{
    public class MessageDeliveryFailed : ApiMessageBase, IEvent
    {
        public DeviceId DeviceId { get; }
        public MessageDeliveryFailedReason Reason { get; }

        internal MessageDeliveryFailed(DeviceId deviceId, MessageDeliveryFailedReason reason) : base()
        {
            DeviceId = deviceId;
            Reason = reason;
        }
    }
}
