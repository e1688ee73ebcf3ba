/*
 * Translates an add-zone-beacon request into its wire DTO, and turns the server's generic
 * RequestCompleted reply into an AddZoneBeaconResult. The constructor gives the base class the
 * outgoing message id and the id of the completion message it pairs with. The two overrides supply
 * the conversion for each direction.
 */
using Belretor.RENTEVAN.Protocol.Client.Protocol;
using Belretor.RENTEVAN.API.Client.Zones;
using Belretor.RENTEVAN.API.Core.OutgoingRequests;
using static Belretor.RENTEVAN.Protocol.Core.Dto.CommonDtos;
using AddZoneBeaconDto = Belretor.RENTEVAN.Protocol.Client.Dto.ClientZoneDtos.AddBeacon;

namespace Belretor.RENTEVAN.API.Client.Internal.OutgoingRequests.Formatters
{
	internal class
		AddZoneBeaconFormatter : OutgoingRequestFormatter<AddZoneBeacon, AddZoneBeaconResult, AddZoneBeaconDto,
		RequestCompleted>
	{
		public AddZoneBeaconFormatter()
			: base(ClientMessageId.ZONE_BEACON_ADD, ClientMessageId.ZONE_BEACON_ADD_COMPLETED)
		{
		}

		protected override AddZoneBeaconDto CreateDataObjectFromRequest(AddZoneBeacon request)
		{
			// BeaconId is flattened to a ulong through ToULong, while ZoneId and BeaconRadius pass
			// through unchanged.
			return new AddZoneBeaconDto(request.ZoneId, request.BeaconId.ToULong(), request.BeaconRadius);
		}

		protected override AddZoneBeaconResult CreateResponseFromDataObject(RequestCompleted dto)
		{
			// Status becomes RequestStatus through a plain enum cast, so its numeric value carries
			// over unchecked. Error is copied as is.
			return new AddZoneBeaconResult((AddZoneBeaconResult.RequestStatus) dto.Status, dto.Error);
		}
	}
}
