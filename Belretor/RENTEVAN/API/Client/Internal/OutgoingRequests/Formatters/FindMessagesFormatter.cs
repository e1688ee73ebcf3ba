/*
 * Converts a message search into a FindAll query DTO and the reply's message records into Message
 * objects. The query filters on an optional device id and an optional status.
 */
using Belretor.RENTEVAN.Protocol.Client.Protocol;
using System.Linq;
using Belretor.RENTEVAN.API.Client.Messages;
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Core.OutgoingRequests;
using Belretor.RENTEVAN.Protocol.Core.Dto;
using FindAllDto = Belretor.RENTEVAN.Protocol.Client.Dto.ClientMessageDtos.FindAll;
using FindAllCompletedDto = Belretor.RENTEVAN.Protocol.Client.Dto.ClientMessageDtos.FindAllCompleted;
using QueryDto = Belretor.RENTEVAN.Protocol.Client.Dto.ClientMessageDtos.Query;

namespace Belretor.RENTEVAN.API.Client.Internal.OutgoingRequests.Formatters
{
	internal class
		FindMessagesFormatter : OutgoingRequestFormatter<FindMessages, Message[], FindAllDto, FindAllCompletedDto>
	{
		public FindMessagesFormatter()
			: base(ClientMessageId.MESSAGE_FIND_ALL, ClientMessageId.MESSAGE_FIND_ALL_COMPLETED)
		{
		}

		protected override FindAllDto CreateDataObjectFromRequest(FindMessages request)
		{
			// When the query has no device id, the null-conditional call sends null. Status is
			// cast to int? so it too can be left out.
			return new FindAllDto(new QueryDto(request.Query.DeviceId?.ToULong(), (int?) request.Query.Status));
		}

		protected override Message[] CreateResponseFromDataObject(FindAllCompletedDto dto)
		{
			// A reply with no Messages list gives an empty array, not null.
			if (dto.Messages == null) return new Message[] { };

			// Status is a plain cast to MessageStatus. Each of the three timestamps uses ?. so
			// that a missing time stays null and is never passed to FromDto.
			return dto.Messages.Select(msg => new Message(new DeviceId(msg.DeviceId), msg.Text,
				(MessageStatus) msg.Status,
				msg.SentTime?.FromDto(),
				msg.DeliveredTime?.FromDto(),
				msg.ReadTime?.FromDto())).ToArray();
		}
	}
}
