/*
 * Outgoing request to force-clear a device's alarm, answered with AlarmForceClearResult. Like
 * ClearAlarm, it checks deviceId with Ensure.NotDefault.
 */
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Messaging;
using Belretor.RENTEVAN.Common;
using Belretor.RENTEVAN.Common.Validation;

namespace Belretor.RENTEVAN.API.Client.Alarms
{
	public class ForceClearAlarm : ApiMessageBase, IOutgoingRequest<AlarmForceClearResult>
	{
		public DeviceId DeviceId { get; }

		internal ForceClearAlarm(DeviceId deviceId, Metadata metadata) : base(metadata)
		{
			Ensure.NotDefault(deviceId, nameof(deviceId));

			DeviceId = deviceId;
		}
	}
}
