/*
 * Request to send text to a device, answered by SendMessageResult.
 */
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Messaging;
using Belretor.RENTEVAN.Common;
using Belretor.RENTEVAN.Common.Validation;

namespace Belretor.RENTEVAN.API.Client.Messages
{
    public class SendMessage : ApiMessageBase, IOutgoingRequest<SendMessageResult>
    {
        public DeviceId DeviceId { get; }
        public string Text { get; }

        internal SendMessage(DeviceId deviceId, string text, Metadata metadata) : base(metadata)
        {
            // Both checks run before any property is set, so a default device id or a null or
            // empty text is rejected before anything is stored.
            Ensure.NotDefault(deviceId, nameof(deviceId));
            Ensure.NotNullOrEmpty(text, nameof(text));

            DeviceId = deviceId;
            Text = text;
        }
    }
}
