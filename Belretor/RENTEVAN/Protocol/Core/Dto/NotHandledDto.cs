/*
 * Protobuf reply saying a request was not processed, with a reason of NotReady or Busy and an
 * optional message that defaults to null and is marked not required.
 */
using ProtoBuf;

namespace Belretor.RENTEVAN.Protocol.Core.Dto
{
    [ProtoContract]
    public class NotHandledDto
    {
        public enum NotHandledReason
        {
            NotReady = 0,
            Busy = 1
        }

        [ProtoMember(1)]
        public readonly NotHandledReason Reason;

        [ProtoMember(2, IsRequired = false)]
        public readonly string Message;

        private NotHandledDto()
        {
        }

        public NotHandledDto(NotHandledReason reason, string message = null)
        {
            Reason = reason;
            Message = message;
        }
    }
}
