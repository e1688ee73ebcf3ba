/*
 * Request to create a zone by name; the reply is a CreateZoneResult carrying an Id.
 */
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Messaging;
using Belretor.RENTEVAN.Common;
using Belretor.RENTEVAN.Common.Validation;

namespace Belretor.RENTEVAN.API.Client.Zones
{
    public class CreateZone : ApiMessageBase, IOutgoingRequest<CreateZoneResult>
    {
        public string Name { get; }

        internal CreateZone(string name, Metadata metadata) : base(metadata)
        {
            // A null or empty name is rejected before the message exists.
            Ensure.NotNullOrEmpty(name, nameof(name));

            Name = name;
        }
    }
}
