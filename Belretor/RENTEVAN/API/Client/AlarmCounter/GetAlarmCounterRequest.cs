/*
 * Outgoing request for one counter's value on a device, with GetAlarmCounterResponse as its reply
 * type. The GetAlarmCounter connection extension builds it, and neither argument is checked before
 * it is stored.
 */
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Messaging;
using Belretor.RENTEVAN.Common;
using Belretor.RENTEVAN.Common.Validation;

namespace Belretor.RENTEVAN.API.Client.AlarmCounter
{
	public class GetAlarmCounterRequest : ApiMessageBase, IOutgoingRequest<GetAlarmCounterResponse>
	{
		public DeviceId DeviceId { get; }
		public string CounterId { get; }

		internal GetAlarmCounterRequest(DeviceId deviceId, string counterId, Metadata metadata) : base(metadata)
		{
			DeviceId = deviceId;
			CounterId = counterId;
			Metadata = metadata;
		}
	}
}
