/*
 * Turns a relay-entry-remove-failed message into a RelayEntryRemoveFailed event, giving the base
 * constructor the message id and the event type as a ushort.
 */
using Belretor.RENTEVAN.Protocol.Client.Protocol;
using Belretor.RENTEVAN.API.Client.Beacons.Relay;
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Core.Subscriptions;
using RelayEntryRemoveFailedDto = Belretor.RENTEVAN.Protocol.Client.Dto.ClientRelayDtos.RelayEntryRemoveFailed;

namespace Belretor.RENTEVAN.API.Client.Internal.Subscriptions.Formatters.Relay
{
	internal class RelayEntryRemoveFailedFormatter : SubscriptionFormatter<RelayEntryRemoveFailed, RelayEntryRemoveFailedDto>
	{
		public RelayEntryRemoveFailedFormatter()
			: base(ClientMessageId.RELAY_ENTRY_REMOVE_FAILED, (ushort)SubscriptionEventType.RelayEntryRemoveFailed)
		{
		}

		protected override RelayEntryRemoveFailed CreateEvent(RelayEntryRemoveFailedDto dto)
		{
			// The relay id is wrapped with new DeviceId where the property formatters cast. The
			// entry identifier passes through, and Status is cast to StatusCode without checks.
			return new RelayEntryRemoveFailed(new DeviceId(dto.RelayId), dto.RelayEntryIdentifier,
				(StatusCode) dto.Status);
		}
	}
}
