/*
 * Event carrying the device whose alarm was raised and the time it was raised. Only this assembly
 * can construct it.
 */
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Messaging;
using Belretor.RENTEVAN.Common.Validation;
using System;

namespace Belretor.RENTEVAN.API.Client.Alarms
{
	public class AlarmRaised : ApiMessageBase, IEvent
	{
		public DeviceId DeviceId { get; }
		public DateTime Raised { get; }

		internal AlarmRaised(DeviceId deviceId, DateTime raised)
		{
			DeviceId = deviceId;
			Raised = raised;
		}
	}
}
