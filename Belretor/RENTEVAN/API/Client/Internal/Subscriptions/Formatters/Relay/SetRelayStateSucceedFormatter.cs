/*
 * Converts a set-relay-state-succeed message into a SetRelayStateSucceed event. The base
 * constructor gets the message id and the ushort event type.
 */
using Belretor.RENTEVAN.Protocol.Client.Protocol;
using Belretor.RENTEVAN.API.Client.Beacons.Relay;
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Core.Subscriptions;
using SetRelayStateSucceedDto = Belretor.RENTEVAN.Protocol.Client.Dto.ClientRelayDtos.SetRelayStateSucceed;

namespace Belretor.RENTEVAN.API.Client.Internal.Subscriptions.Formatters.Relay
{
	internal class SetRelayStateSucceedFormatter : SubscriptionFormatter<SetRelayStateSucceed, SetRelayStateSucceedDto>
	{
		public SetRelayStateSucceedFormatter()
			: base(ClientMessageId.RELAY_SET_STATE_SUCCEED, (ushort)SubscriptionEventType.RelaySetStateSucceed)
		{
		}

		protected override SetRelayStateSucceed CreateEvent(SetRelayStateSucceedDto dto)
		{
			// Only the relay id, wrapped in a DeviceId, and State are passed on. Unlike the failed
			// case, no status is converted.
			return new SetRelayStateSucceed(new DeviceId(dto.RelayId), dto.State);
		}
	}
}
