/*
 * Declares the button-press message, which names the device by ulong id and the button by byte id,
 * with a private parameterless constructor for the serializer.
 */
using ProtoBuf;

namespace Belretor.RENTEVAN.Protocol.Client.Dto
{
    public static class ClientDeviceButtonDtos
    {
        [ProtoContract]
        public class Pressed
        {
            [ProtoMember(1)]
            public readonly ulong DeviceId;
            [ProtoMember(2)]
            public readonly byte ButtonId;

            public Pressed(ulong deviceId, byte buttonId)
            {
                DeviceId = deviceId;
                ButtonId = buttonId;
            }

            private Pressed() { }
        }
    }
}
