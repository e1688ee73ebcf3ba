/*
 * Builds the zone-creation message from a CreateZone request and maps the CreateOperationCompleted
 * reply to a CreateZoneResult. The constructor pairs the outgoing message id with the id of the
 * completion message.
 */
using Belretor.RENTEVAN.Protocol.Client.Protocol;
using Belretor.RENTEVAN.API.Client.Zones;
using Belretor.RENTEVAN.API.Core.OutgoingRequests;
using static Belretor.RENTEVAN.Protocol.Core.Dto.CommonDtos;
using CreateZoneDto = Belretor.RENTEVAN.Protocol.Client.Dto.ClientZoneDtos.CreateZone;
using CreateOperationCompletedDto = Belretor.RENTEVAN.Protocol.Client.Dto.ClientZoneDtos.CreateOperationCompleted;

namespace Belretor.RENTEVAN.API.Client.Internal.OutgoingRequests.Formatters
{
	internal class
		CreateZoneFormatter : OutgoingRequestFormatter<CreateZone, CreateZoneResult, CreateZoneDto,
		CreateOperationCompletedDto>
	{
		public CreateZoneFormatter()
			: base(ClientMessageId.ZONE_CREATE, ClientMessageId.ZONE_CREATE_COMPLETED)
		{
		}

		protected override CreateZoneDto CreateDataObjectFromRequest(CreateZone request)
		{
			// Only the zone name goes on the wire, and the new zone's id comes back in the reply's
			// Id field.
			return new CreateZoneDto(request.Name);
		}

		protected override CreateZoneResult CreateResponseFromDataObject(CreateOperationCompletedDto dto)
		{
			// The result takes the id from the reply, a plain cast of Status to RequestStatus that
			// keeps any numeric value, and the Error text.
			return new CreateZoneResult(dto.Id, (CreateZoneResult.RequestStatus) dto.Status, dto.Error);
		}
	}
}
