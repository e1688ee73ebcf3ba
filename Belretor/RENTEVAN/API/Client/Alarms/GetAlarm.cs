/*
 * Outgoing request for one device's alarm, answered with a single Alarm. The deviceId is checked
 * with Ensure.NotDefault before it is stored.
 */
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Messaging;
using Belretor.RENTEVAN.Common;
using Belretor.RENTEVAN.Common.Validation;

namespace Belretor.RENTEVAN.API.Client.Alarms
{
	public class GetAlarm : ApiMessageBase, IOutgoingRequest<Alarm>
	{
		public DeviceId DeviceId { get; }

		internal GetAlarm(DeviceId deviceId, Metadata metadata) : base(metadata)
		{
			Ensure.NotDefault(deviceId, nameof(deviceId));

			DeviceId = deviceId;
		}
	}
}
