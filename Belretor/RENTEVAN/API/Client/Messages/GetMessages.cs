/*
 * Request with no filter, carrying only metadata and answered by an array of Message.
 */
using Belretor.RENTEVAN.API.Common.Messaging;
using Belretor.RENTEVAN.Common;

namespace Belretor.RENTEVAN.API.Client.Messages
{
    public class GetMessages : ApiMessageBase, IOutgoingRequest<Message[]>
    {
        internal GetMessages(Metadata metadata) : base(metadata)
        {
        }
    }
}
