using System;
using Belretor.RENTEVAN.Protocol.Core.Dto;

namespace Belretor.RENTEVAN.Common.Serialization
{
    /// <summary>
    /// Turns message DTOs (and the optional metadata that follows them) into TData and back.
    /// </summary>
    public interface ISerializer<TData>
    {
        TData Serialize<T>(T item);
        TData Serialize<T>(T item, MetadataDto metadata);
        T Deserialize<T>(TData data);
        T Deserialize<T>(TData data, out MetadataDto metadataDto);
        object Deserialize(Type type, TData data);
    }
}
