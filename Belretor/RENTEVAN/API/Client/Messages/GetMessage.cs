/*
 * Request for one Message for a device; unlike SendMessage, the device id is stored without any
 * check.
 */
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Messaging;
using Belretor.RENTEVAN.Common;

namespace Belretor.RENTEVAN.API.Client.Messages
{
    public class GetMessage : ApiMessageBase, IOutgoingRequest<Message>
    {
        public DeviceId DeviceId { get; }

        internal GetMessage(DeviceId deviceId, Metadata metadata) : base(metadata)
        {
            DeviceId = deviceId;
        }
    }
}
