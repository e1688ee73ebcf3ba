/*
 * Collects key/value metadata on the client side and converts it to the wire DTOs.
 * MetadataItem.Create tags each value with a MetaDataTypeDto chosen from its runtime type, and
 * MetadataItem.ToDto reads that tag to build the matching generic MetadataItemDto, so the tag and
 * the boxed value always agree. MetadataExtensions.ToDto converts every item into a new DTO
 * dictionary.
 */
using System;
using System.Collections.Generic;
using Belretor.RENTEVAN.Protocol.Core.Dto;

namespace Belretor.RENTEVAN.Common
{
    /// <summary>
    /// Named values that travel with a message after its payload (MetadataDto on the wire).
    /// </summary>
    public class Metadata
    {
        private readonly Dictionary<string, MetadataItem> _items = new Dictionary<string, MetadataItem>();

        public IReadOnlyDictionary<string, MetadataItem> Items => _items;

        public void Add(string key, MetadataItem item)
        {
            // Assigns through the indexer, so adding an existing key replaces its item instead of
            // throwing.
            _items[key] = item;
        }
    }

    /// <summary>
    /// One metadata value; only the types MetadataDto can carry (long, Guid, bool, int) are accepted.
    /// </summary>
    public class MetadataItem
    {
        public MetaDataTypeDto Type { get; }
        public object Value { get; }

        private MetadataItem(MetaDataTypeDto type, object value)
        {
            Type = type;
            Value = value;
        }

        public static MetadataItem Create<T>(T value)
        {
            // Matches on the runtime value, not on T, so Create<object>(5L) still yields Long. A
            // short, a string or a null value falls to the default branch and throws.
            switch (value)
            {
                case long _: return new MetadataItem(MetaDataTypeDto.Long, value);
                case Guid _: return new MetadataItem(MetaDataTypeDto.Guid, value);
                case bool _: return new MetadataItem(MetaDataTypeDto.Bool, value);
                case int _: return new MetadataItem(MetaDataTypeDto.Int, value);
                default: throw new ArgumentException($"Metadata value type '{typeof(T).Name}' is not supported.", nameof(value));
            }
        }

        internal MetadataItemDto ToDto()
        {
            switch (Type)
            {
                case MetaDataTypeDto.Long: return new MetadataItemDto<long> { MetadataType = Type, Value = (long)Value };
                case MetaDataTypeDto.Guid: return new MetadataItemDto<Guid> { MetadataType = Type, Value = (Guid)Value };
                case MetaDataTypeDto.Bool: return new MetadataItemDto<bool> { MetadataType = Type, Value = (bool)Value };
                // Int is the only tag Create produces besides the three above, so the default
                // branch covers it.
                default: return new MetadataItemDto<int> { MetadataType = Type, Value = (int)Value };
            }
        }
    }

    public static class MetadataExtensions
    {
        public static MetadataDto ToDto(this Metadata metadata)
        {
            // Builds a new dictionary on each call, so the returned DTO holds its own dictionary
            // rather than the Metadata's.
            var items = new Dictionary<string, MetadataItemDto>();
            foreach (var pair in metadata.Items)
            {
                items[pair.Key] = pair.Value.ToDto();
            }

            return new MetadataDto { Items = items };
        }
    }
}
