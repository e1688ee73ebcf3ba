/*
 * Extension methods on IBackendConnection that wrap each alarm and alarm-counter operation. Each
 * builds the matching request message from the caller's arguments and optional metadata. It then
 * calls SendRequest, typed with the request and its reply type, and returns that task unchanged.
 * Argument checks live in the request constructors, so they run before SendRequest is reached.
 */
using Belretor.RENTEVAN.API.Client.AlarmCounter;
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.Common;
using System.Threading.Tasks;

namespace Belretor.RENTEVAN.API.Client.Alarms
{
	public static class ConnectionExtensions
	{
		/// <summary>
		/// Metadata defaults to null here, as in every method of this class, and goes to the
		/// request as given.
		/// </summary>
		public static Task<AlarmClearResult> ClearAlarm(this IBackendConnection connection, DeviceId deviceId, Metadata metadata = null)
		{
			return connection.SendRequest<ClearAlarm, AlarmClearResult>(new ClearAlarm(deviceId, metadata));
		}

		public static Task<AlarmForceClearResult> ForceClearAlarm(this IBackendConnection connection, DeviceId deviceId, Metadata metadata = null)
		{
			return connection.SendRequest<ForceClearAlarm, AlarmForceClearResult>(new ForceClearAlarm(deviceId, metadata));
		}

		public static Task<Alarm> GetAlarm(this IBackendConnection connection, DeviceId deviceId, Metadata metadata = null)
		{
			return connection.SendRequest<GetAlarm, Alarm>(new GetAlarm(deviceId, metadata));
		}

		/// <summary>
		/// Takes no filter; FindAlarms narrows the result with an AlarmQuery.
		/// </summary>
		public static Task<Alarm[]> GetAlarms(this IBackendConnection connection, Metadata metadata = null)
		{
			return connection.SendRequest<GetAlarms, Alarm[]>(new GetAlarms(metadata));
		}

		/// <summary>
		/// An AlarmQueryBuilder can be passed as query through its implicit conversion.
		/// </summary>
		public static Task<Alarm[]> FindAlarms(this IBackendConnection connection, AlarmQuery query, Metadata metadata = null)
		{
			return connection.SendRequest<FindAlarms, Alarm[]>(new FindAlarms(query, metadata));
		}

		public static Task<GetAlarmCounterResponse> GetAlarmCounter(this IBackendConnection connection, DeviceId deviceId, string counterId, Metadata metadata = null)
		{
			var request = new GetAlarmCounterRequest(
				deviceId,
				counterId,
				metadata);
			return connection.SendRequest<GetAlarmCounterRequest, GetAlarmCounterResponse>(request);
		}
	}
}
