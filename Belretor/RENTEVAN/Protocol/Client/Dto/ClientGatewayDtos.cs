/*
 * Defines protobuf messages about gateways. Connected and Disconnected each carry a single id.
 * GetApiVersion names a gateway, and GetApiVersionResponse returns a version string with a byte
 * result code.
 */
using ProtoBuf;

namespace Belretor.RENTEVAN.Protocol.Client.Dto
{
    public static class ClientGatewayDtos
    {
        /// <summary>
        /// Connected and Disconnected have public parameterless constructors, so an instance whose
        /// Id is 0 can be created without arguments.
        /// </summary>
        [ProtoContract]
        public class Connected
        {
            public Connected() { }
            public Connected(ulong id) { Id = id; }

            [ProtoMember(1)]
            public readonly ulong Id;
        }

        [ProtoContract]
        public class Disconnected
        {
            public Disconnected() { }
            public Disconnected(ulong id) { Id = id; }

            [ProtoMember(1)]
            public readonly ulong Id;
        }

        [ProtoContract]
        public class GetApiVersion
        {
            private GetApiVersion() { }
            public GetApiVersion(ulong gatewayId) { GatewayId = gatewayId; }

            [ProtoMember(1)]
            public readonly ulong GatewayId;
        }

        [ProtoContract]
        public class GetApiVersionResponse
        {
            private GetApiVersionResponse() { }
            public GetApiVersionResponse(string apiVersion, byte resultCode) { ApiVersion = apiVersion; ResultCode = resultCode; }

            [ProtoMember(1)]
            public readonly string ApiVersion;
            [ProtoMember(2)]
            public readonly byte ResultCode;
        }
    }
}
