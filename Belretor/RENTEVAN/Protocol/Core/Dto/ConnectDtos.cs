/*
 * Protobuf contracts for the connection handshake: a connect request with a version and an
 * optional authentication token, a confirmation carrying a version, and an error carrying a reason
 * and text. Each class keeps its data in readonly fields set by a public constructor, and has a
 * private parameterless constructor for deserialization.
 */
using ProtoBuf;

namespace Belretor.RENTEVAN.Protocol.Core.Dto
{
    public static class ConnectDtos
    {
        [ProtoContract]
        public class Connect
        {
            [ProtoMember(1)]
            public readonly string Version;
            /// <summary>
            /// Marked not required, so a null token can be left out of the encoded message.
            /// </summary>
            [ProtoMember(2, IsRequired = false)]
            public readonly string AuthenticationToken;

            private Connect()
            {
            }

            public Connect(string version, string authenticationToken)
            {
                Version = version;
                AuthenticationToken = authenticationToken;
            }
        }

        [ProtoContract]
        public class ConnectConfirm
        {
            [ProtoMember(1)]
            public readonly string Version;

            private ConnectConfirm()
            {
            }

            public ConnectConfirm(string version)
            {
                Version = version;
            }
        }

        [ProtoContract]
        public class ConnectError
        {
            [ProtoMember(1)]
            public readonly ConnectErrorReason Reason;
            [ProtoMember(2)]
            public readonly string Error;

            private ConnectError()
            {
            }

            public ConnectError(ConnectErrorReason reason, string error)
            {
                Reason = reason;
                Error = error;
            }
        }

        /// <summary>
        /// Byte-backed, so reasons fit in 0–255; Unspecified is 0, which is what an absent reason
        /// field decodes to.
        /// </summary>
        [ProtoContract]
        public enum ConnectErrorReason : byte
        {
            Unspecified = 0,
            VersionMismatch = 1,
            NotAuthenticated = 2,
            AuthenticationFailed = 3
        }
    }
}
