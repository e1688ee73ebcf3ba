/*
 * Defines the protobuf messages for reading and changing a device profile. Get names a device, and
 * GetCompleted wraps one Profile record. Set, Updated and UpdateFailed all carry the device id,
 * profile number and raw parameter bytes under tags 1 to 3, so code that reads those three fields
 * can treat the three types alike. UpdateFailed adds a byte reason, and Profile adds an optional
 * update time. Peers match fields by ProtoMember tag, not by name, so changing a tag number breaks
 * the wire format.
 */
using Belretor.RENTEVAN.Protocol.Core.Dto;
using ProtoBuf;

namespace Belretor.RENTEVAN.Protocol.Client.Dto
{
    public static class ClientDeviceProfileDtos
    {
        [ProtoContract]
        public class Get
        {
            /// <summary>
            /// The private parameterless constructor leaves the argument form as the only way for
            /// other code to build a Get, while the serializer still has a no-argument constructor
            /// to start from when decoding.
            /// </summary>
            private Get() { }
            public Get(ulong deviceId) { DeviceId = deviceId; }

            [ProtoMember(1)]
            public readonly ulong DeviceId;
        }

        [ProtoContract]
        public class GetCompleted
        {
            private GetCompleted() { }
            public GetCompleted(Profile profile) { Profile = profile; }

            [ProtoMember(1)]
            public readonly Profile Profile;
        }

        [ProtoContract]
        public class Set
        {
            private Set() { }
            /// <summary>
            /// The parameter array is stored by reference, not copied, so changing its contents
            /// after construction changes this message even though the field is readonly.
            /// </summary>
            public Set(ulong deviceId, int profileId, byte[] profileParameter)
            {
                DeviceId = deviceId;
                ProfileId = profileId;
                ProfileParameter = profileParameter;
            }

            [ProtoMember(1)]
            public readonly ulong DeviceId;
            [ProtoMember(2)]
            public readonly int ProfileId;
            [ProtoMember(3)]
            public readonly byte[] ProfileParameter;
        }

        [ProtoContract]
        public class Updated
        {
            private Updated() { }
            public Updated(ulong deviceId, int profileId, byte[] profileParameter)
            {
                DeviceId = deviceId;
                ProfileId = profileId;
                ProfileParameter = profileParameter;
            }

            [ProtoMember(1)]
            public readonly ulong DeviceId;
            [ProtoMember(2)]
            public readonly int ProfileId;
            [ProtoMember(3)]
            public readonly byte[] ProfileParameter;
        }

        [ProtoContract]
        public class UpdateFailed
        {
            private UpdateFailed() { }
            /// <summary>
            /// Holds Set's three fields under the same tags, plus Reason at tag 4, a single byte
            /// whose values are not defined in this type.
            /// </summary>
            public UpdateFailed(ulong deviceId, int profileId, byte[] profileParameter, byte reason)
            {
                DeviceId = deviceId;
                ProfileId = profileId;
                ProfileParameter = profileParameter;
                Reason = reason;
            }

            [ProtoMember(1)]
            public readonly ulong DeviceId;
            [ProtoMember(2)]
            public readonly int ProfileId;
            [ProtoMember(3)]
            public readonly byte[] ProfileParameter;
            [ProtoMember(4)]
            public readonly byte Reason;
        }

        [ProtoContract]
        public class Profile
        {
            private Profile() { }
            public Profile(ulong deviceId, int profileId, byte[] profileParameter, DateTimeDto? updated)
            {
                DeviceId = deviceId;
                ProfileId = profileId;
                ProfileParameter = profileParameter;
                Updated = updated;
            }

            [ProtoMember(1)]
            public readonly ulong DeviceId;
            [ProtoMember(2)]
            public readonly int ProfileId;
            [ProtoMember(3)]
            public readonly byte[] ProfileParameter;
            /// <summary>
            /// With IsRequired = false, a null Updated is left out of the encoded message, and it
            /// stays null when a message without it is decoded.
            /// </summary>
            [ProtoMember(4, IsRequired = false)]
            public readonly DateTimeDto? Updated;
        }
    }
}
