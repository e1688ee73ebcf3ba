/*
 * Reply to GetAlarmCounterRequest that holds either a success with the counter's value or a
 * failure with an error message. The success flag and the message go to the Response base.
 */
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Messaging;
using Belretor.RENTEVAN.Common;
using Belretor.RENTEVAN.Common.Validation;

namespace Belretor.RENTEVAN.API.Client.AlarmCounter
{
	public class GetAlarmCounterResponse : Response
	{
		public DeviceId DeviceId { get; }
		public string CounterId { get; }
		public int Value { get; }

		/// <summary>
		/// Failure form: the base gets false and the message, and Value is fixed at -1.
		/// </summary>
		internal GetAlarmCounterResponse(DeviceId deviceId, string counterId, string errorMessage) : base(false, errorMessage)
		{
			DeviceId = deviceId;
			CounterId = counterId;
			Value = -1;
		}

		/// <summary>
		/// Success form: the base gets true and an empty message.
		/// </summary>
		internal GetAlarmCounterResponse(DeviceId deviceId, string counterId, int value) : base(true, string.Empty)
		{
			DeviceId = deviceId;
			CounterId = counterId;
			Value = value;
		}
	}
}
