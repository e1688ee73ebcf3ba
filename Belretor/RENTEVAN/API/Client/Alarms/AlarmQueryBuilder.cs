/*
 * Fluent builder for AlarmQuery. Each With method stores one filter and returns the same builder,
 * and a repeated call overwrites the earlier value. Build passes the stored filters on, with any
 * unset filter left null.
 */
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.Common.Validation;

namespace Belretor.RENTEVAN.API.Client.Alarms
{
	public sealed class AlarmQueryBuilder
	{
		private bool? _raised;
		private bool? _forceCleared;
		private DeviceId? _deviceId;

		public AlarmQueryBuilder WithStatus(bool raised)
		{
			_raised = raised;
			return this;
		}

		public AlarmQueryBuilder WithForceCleared(bool forceCleared)
		{
			_forceCleared = forceCleared;
			return this;
		}

		public AlarmQueryBuilder WithDeviceId(DeviceId deviceId)
		{
			_deviceId = deviceId;
			return this;
		}

		public AlarmQuery Build()
		{
			return new AlarmQuery(_deviceId, _raised, _forceCleared);
		}

		/// <summary>
		/// Lets a builder be passed wherever an AlarmQuery is expected, such as FindAlarms, by
		/// calling Build.
		/// </summary>
		public static implicit operator AlarmQuery(AlarmQueryBuilder builder)
		{
			return builder.Build();
		}
	}
}
