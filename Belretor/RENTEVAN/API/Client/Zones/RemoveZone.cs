/*
 * Request to delete a zone by id; the reply is a RemoveZoneResult. An empty Guid throws before
 * sending.
 */
using System;
using Belretor.RENTEVAN.API.Common.Messaging;
using Belretor.RENTEVAN.Common;
using Belretor.RENTEVAN.Common.Validation;

namespace Belretor.RENTEVAN.API.Client.Zones
{
    public class RemoveZone : ApiMessageBase, IOutgoingRequest<RemoveZoneResult>
    {
        public Guid Id { get; }

        internal RemoveZone(Guid id, Metadata metadata) : base(metadata)
        {
            Ensure.NotEmptyGuid(id, nameof(id));

            Id = id;
        }
    }
}
