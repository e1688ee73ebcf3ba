/*
 * Event message reporting a new value for one named counter on a device. The constructor is
 * internal, so only code inside this assembly creates it.
 */
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Messaging;
using Belretor.RENTEVAN.Common;
using Belretor.RENTEVAN.Common.Validation;

namespace Belretor.RENTEVAN.API.Client.AlarmCounter
{
	public class AlarmCounterUpdated : ApiMessageBase, IEvent
	{
		public DeviceId DeviceId { get; }
		public string CounterId { get; }
		public int Value { get; }

		internal AlarmCounterUpdated(DeviceId deviceId, string counterId, int value)
		{
			DeviceId = deviceId;
			CounterId = counterId;
			Value = value;
		}
	}
}
