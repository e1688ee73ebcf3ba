/*
 * Protobuf error payload with a message and an optional int code; the code may be null and is
 * marked not required.
 */
using ProtoBuf;

namespace Belretor.RENTEVAN.Protocol.Core.Dto
{
    [ProtoContract]
    public class ErrorDto
    {
        [ProtoMember(1)]
        public readonly string Message;

        [ProtoMember(2, IsRequired = false)]
        public readonly int? Code;

        private ErrorDto()
        {
        }

        public ErrorDto(string message, int? code)
        {
            Message = message;
            Code = code;
        }
    }
}
