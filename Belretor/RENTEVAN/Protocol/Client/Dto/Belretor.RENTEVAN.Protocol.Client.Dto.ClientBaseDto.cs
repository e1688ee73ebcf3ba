namespace Belretor.RENTEVAN.Protocol.Client.Dto {
    using System.Collections.Generic;
    using Belretor.RENTEVAN.Protocol.Core.Dto;
    using ProtoBuf;


    /// <summary>
    /// Tag 100 selects the SignalUpdated subtype on the wire. Subtype tags must not collide with
    /// Metadata's field 1, and must never be changed once in use.
    /// </summary>
    [ProtoContract]
    [ProtoInclude(100, typeof(ClientDeviceDtos.SignalUpdated))]
    public class ClientBaseDto {
        /// <summary>This property let's you to include additional meta-data inside device protocol messages</summary>
        [ProtoMember(1)]
        public Dictionary<string, MetadataItemDto> Metadata { get; set; }
    }
}
