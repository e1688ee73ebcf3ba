/*
 * Outgoing request with no filter and no fields beyond its metadata, answered with an Alarm array.
 */
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Messaging;
using Belretor.RENTEVAN.Common;
using Belretor.RENTEVAN.Common.Validation;

namespace Belretor.RENTEVAN.API.Client.Alarms
{
	public class GetAlarms : ApiMessageBase, IOutgoingRequest<Alarm[]>
	{
		internal GetAlarms(Metadata metadata) : base(metadata)
		{
		}
	}
}
