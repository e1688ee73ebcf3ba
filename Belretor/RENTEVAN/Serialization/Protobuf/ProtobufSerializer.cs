using System;
using System.IO;
using Belretor.RENTEVAN.Common.Serialization;
using Belretor.RENTEVAN.Protocol.Client.Dto;
using Belretor.RENTEVAN.Protocol.Core.Dto;
using ProtoBuf;
using ProtoBuf.Meta;

namespace Belretor.RENTEVAN.Serialization.Protobuf
{
    public class ProtobufSerializer : ISerializer<byte[]>
    {
        static ProtobufSerializer()
        {
            // CreateOperationCompleted is one flat message (Status 1, Error 2, Id 3); protobuf-net
            // drops the members it inherits from RequestCompleted unless its own contract names them.
            RuntimeTypeModel.Default[typeof(ClientZoneDtos.CreateOperationCompleted)].Add(1, "Status").Add(2, "Error");
        }

        public byte[] Serialize<T>(T item)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                Serializer.SerializeWithLengthPrefix(stream, item, PrefixStyle.Base128);

                // ToArray copies only the written bytes, not the stream's spare capacity.
                return stream.ToArray();
            }

        }

        public byte[] Serialize<T>(T item, MetadataDto metadata)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                // Each part carries a Base128 length prefix, so the metadata record can follow the
                // message in the same buffer and be read back in order.
                Serializer.SerializeWithLengthPrefix(stream, item, PrefixStyle.Base128);

                if (metadata != null)
                {
                    Serializer.SerializeWithLengthPrefix(stream, metadata, PrefixStyle.Base128);
                }

                return stream.ToArray();
            }
        }

        public T Deserialize<T>(byte[] data)
        {
            // protobuf-net 3 rejects an array read as the first use of its type in the process
            // ("repeated type was not expected as an aux type"); asking the model about the
            // type first prepares it.
            RuntimeTypeModel.Default.CanSerialize(typeof(T));
            using (MemoryStream stream = new MemoryStream(data))
            {
                return Serializer.DeserializeWithLengthPrefix<T>(stream, PrefixStyle.Base128);
            }
        }

        public T Deserialize<T>(byte[] data, out MetadataDto metadataDto)
        {
            RuntimeTypeModel.Default.CanSerialize(typeof(T));
            using (MemoryStream stream = new MemoryStream(data))
            {
                T deserializeObject = Serializer.DeserializeWithLengthPrefix<T>(stream, PrefixStyle.Base128);
                // When the stream ends after the message, as when Serialize was given null
                // metadata, protobuf-net returns the default, so metadataDto comes back null.
                metadataDto = Serializer.DeserializeWithLengthPrefix<MetadataDto>(stream, PrefixStyle.Base128);

                return deserializeObject;
            }
        }
        public object Deserialize(Type type, byte[] data)
        {
            // Runtime-typed deserialization is not supported; callers must use the generic
            // overloads.
            throw new NotSupportedException();
        }
    }
}
