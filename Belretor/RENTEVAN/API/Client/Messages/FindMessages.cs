/*
 * Request carrying a MessageQuery, answered by an array of Message; Ensure checks the query
 * against null before it is stored.
 */
using Belretor.RENTEVAN.API.Common.Messaging;
using Belretor.RENTEVAN.Common;
using Belretor.RENTEVAN.Common.Validation;

namespace Belretor.RENTEVAN.API.Client.Messages
{
    public class FindMessages : ApiMessageBase, IOutgoingRequest<Message[]>
    {
        public MessageQuery Query { get; }

        internal FindMessages(MessageQuery query, Metadata metadata) : base(metadata)
        {
            Ensure.NotNull(query, nameof(query));

            Query = query;
        }
    }
}
