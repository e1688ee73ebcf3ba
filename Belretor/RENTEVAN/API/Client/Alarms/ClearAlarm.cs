/*
 * Outgoing request to clear a device's alarm, answered with AlarmClearResult. The constructor
 * checks deviceId with Ensure.NotDefault before storing it.
 */
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Messaging;
using Belretor.RENTEVAN.Common;
using Belretor.RENTEVAN.Common.Validation;

namespace Belretor.RENTEVAN.API.Client.Alarms
{
	public class ClearAlarm : ApiMessageBase, IOutgoingRequest<AlarmClearResult>
	{
		public DeviceId DeviceId { get; }

		internal ClearAlarm(DeviceId deviceId, Metadata metadata) : base(metadata)
		{
			Ensure.NotDefault(deviceId, nameof(deviceId));

			DeviceId = deviceId;
		}
	}
}
