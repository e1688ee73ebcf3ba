/*
 * Defines one protobuf message that pairs a device id at tag 1 with an int model number at tag 2;
 * other code can build it only through the two-argument constructor.
 */
using ProtoBuf;

namespace Belretor.RENTEVAN.Protocol.Client.Dto
{
    public static class ClientModelNumberDtos
    {
        [ProtoContract]
        public class ModelNumberUpdated
        {
            private ModelNumberUpdated() { }
            public ModelNumberUpdated(ulong deviceId, int modelNumber)
            {
                DeviceId = deviceId;
                ModelNumber = modelNumber;
            }

            [ProtoMember(1)]
            public readonly ulong DeviceId;
            [ProtoMember(2)]
            public readonly int ModelNumber;
        }
    }
}
