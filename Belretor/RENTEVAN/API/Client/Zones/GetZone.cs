/*
 * Request for a single zone by id; the reply is a Zone. An empty Guid is rejected before the
 * message is built.
 */
using System;
using Belretor.RENTEVAN.API.Common.Messaging;
using Belretor.RENTEVAN.Common;
using Belretor.RENTEVAN.Common.Validation;

namespace Belretor.RENTEVAN.API.Client.Zones
{
    public class GetZone : ApiMessageBase, IOutgoingRequest<Zone>
    {
        public Guid Id { get; }

        internal GetZone(Guid id, Metadata metadata) : base(metadata)
        {
            Ensure.NotEmptyGuid(id, nameof(id));

            Id = id;
        }
    }
}
