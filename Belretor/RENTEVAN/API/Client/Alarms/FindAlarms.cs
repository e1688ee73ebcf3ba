/*
 * Outgoing request for the alarms matching an AlarmQuery, answered with an Alarm array. The query
 * is checked with Ensure.NotNull before it is stored.
 */
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Messaging;
using Belretor.RENTEVAN.Common;
using Belretor.RENTEVAN.Common.Validation;

namespace Belretor.RENTEVAN.API.Client.Alarms
{
	public class FindAlarms : ApiMessageBase, IOutgoingRequest<Alarm[]>
	{
		public AlarmQuery Query { get; }

		internal FindAlarms(AlarmQuery query, Metadata metadata) : base(metadata)
		{
			Ensure.NotNull(query, nameof(query));
			Query = query;
		}
	}
}
