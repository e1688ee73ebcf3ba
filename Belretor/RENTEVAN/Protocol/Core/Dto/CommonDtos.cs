/*
 * Defines a protobuf-serialized request outcome with a status byte and an error string; the
 * protected parameterless constructor lets the serializer or a subclass create instances.
 */
using ProtoBuf;

namespace Belretor.RENTEVAN.Protocol.Core.Dto
{
    public static class CommonDtos
    {
        [ProtoContract]
        public class RequestCompleted
        {
            [ProtoMember(1)]
            public readonly byte Status;

            [ProtoMember(2)]
            public readonly string Error;

            protected RequestCompleted()
            {
            }

            public RequestCompleted(byte status, string error)
            {
                Status = status;
                Error = error;
            }
        }
    }
}
