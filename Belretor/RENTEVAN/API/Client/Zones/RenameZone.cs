/*
 * Request to rename a zone by id; the reply is a RenameZoneResult.
 */
using System;
using Belretor.RENTEVAN.API.Common.Messaging;
using Belretor.RENTEVAN.Common;
using Belretor.RENTEVAN.Common.Validation;

namespace Belretor.RENTEVAN.API.Client.Zones
{
    public class RenameZone : ApiMessageBase, IOutgoingRequest<RenameZoneResult>
    {
        public Guid Id { get; }
        public string Name { get; }

        internal RenameZone(Guid id, string name, Metadata metadata) : base(metadata)
        {
            // An empty Guid throws first, then a null or empty name, both before sending.
            Ensure.NotEmptyGuid(id, nameof(id));
            Ensure.NotNullOrEmpty(name, nameof(name));

            Id = id;
            Name = name;
        }
    }
}
