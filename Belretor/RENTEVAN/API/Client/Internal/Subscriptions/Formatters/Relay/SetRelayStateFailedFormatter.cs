/*
 * Converts a set-relay-state-failed message into a SetRelayStateFailed event, with the message id
 * and the ushort event type passed to the base class.
 */
using Belretor.RENTEVAN.Protocol.Client.Protocol;
using Belretor.RENTEVAN.API.Client.Beacons.Relay;
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Core.Subscriptions;
using SetRelayStateFailedDto = Belretor.RENTEVAN.Protocol.Client.Dto.ClientRelayDtos.SetRelayStateFailed;

namespace Belretor.RENTEVAN.API.Client.Internal.Subscriptions.Formatters.Relay
{
	internal class SetRelayStateFailedFormatter : SubscriptionFormatter<SetRelayStateFailed, SetRelayStateFailedDto>
	{
		public SetRelayStateFailedFormatter()
			: base(ClientMessageId.RELAY_SET_STATE_FAILED, (ushort)SubscriptionEventType.RelaySetStateFailed)
		{
		}

		protected override SetRelayStateFailed CreateEvent(SetRelayStateFailedDto dto)
		{
			// The relay id is wrapped in a DeviceId, State is copied, and Status is cast to
			// StatusCode, which keeps any numeric value.
			return new SetRelayStateFailed(new DeviceId(dto.RelayId), dto.State, (StatusCode) dto.Status);
		}
	}
}
