/*
 * Metadata travels as a string-keyed dictionary of items. ProtoInclude tags pick the wire subtype
 * for long, Guid, bool or int, and each generic subclass serializes its typed Value through the
 * untyped base property.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace Belretor.RENTEVAN.Protocol.Core.Dto
{
    [ProtoContract]
    public class MetadataDto
    {
        [ProtoMember(1)]
        public Dictionary<string, MetadataItemDto> Items { get; set; }
    }

    [ProtoContract]
    public class MetadataItemDto<T> : MetadataItemDto
    {
        [ProtoMember(1)]
        public new T Value
        {
            get => (T) base.Value;
            set => base.Value = value;
        }
    }


    public enum MetaDataTypeDto
    {
        Long = 1,
        Guid = 2,
        Bool = 3,
        Int = 4
    }

    [ProtoContract]
    [ProtoInclude(100, typeof(MetadataItemDto<long>))]
    [ProtoInclude(200, typeof(MetadataItemDto<Guid>))]
    [ProtoInclude(300, typeof(MetadataItemDto<bool>))]
    [ProtoInclude(400, typeof(MetadataItemDto<int>))]
    public class MetadataItemDto
    {
        [ProtoMember(1)]
        public MetaDataTypeDto MetadataType { get; set; }

        /// <summary>
        /// Not a proto member, so only the generic subclass's typed Value reaches the wire.
        /// </summary>
        public object Value { get; set; }
    }
}
