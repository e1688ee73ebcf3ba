/*
 * Event for a message sent to a device, carrying the device id and the text, built with no
 * metadata argument.
 */
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Messaging;
using Belretor.RENTEVAN.Common;

namespace Belretor.RENTEVAN.API.Client.Messages
{
    public class MessageSent : ApiMessageBase, IEvent
    {
        public DeviceId DeviceId { get; }
        public string Text { get; }

        internal MessageSent(DeviceId deviceId, string text) : base()
        {
            DeviceId = deviceId;
            Text = text;
        }
    }
}
