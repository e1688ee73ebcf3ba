/*
 * Converts a zone search between the API and protocol layers. The request's query fields become a
 * protocol ZoneQuery wrapped in the find DTO. The completion DTO's zone list becomes an array of
 * API Zone objects, each with its beacons mapped. The base constructor receives the zone find-all
 * message id and its completed counterpart.
 */
using Belretor.RENTEVAN.Protocol.Client.Protocol;
using System.Linq;
using Belretor.RENTEVAN.API.Client.Zones;
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Core.OutgoingRequests;
using Belretor.RENTEVAN.Protocol.Core.Dto;

namespace Belretor.RENTEVAN.API.Client.Internal.OutgoingRequests.Formatters
{
	internal class FindZonesFormatter : OutgoingRequestFormatter<FindZones, Zone[], Protocol.Client.Dto.ClientZoneDtos.FindZones, Protocol.Client.Dto.ClientZoneDtos.FindZonesCompleted>

	{

		public FindZonesFormatter(): base(ClientMessageId.ZONE_FIND_ALL, ClientMessageId.ZONE_FIND_ALL_COMPLETED)

		{



		}



		#region Implementation of OutgoingRequestFormatter<FindZones,Zone[],FindZonesCompleted>



		/// <summary>

		/// Creates the DTO object for specified request.

		/// </summary>

		/// <param name="request">The request.</param>

		/// <returns>

		/// DTO object ready to serialize.

		/// </returns>

		protected override Protocol.Client.Dto.ClientZoneDtos.FindZones CreateDataObjectFromRequest(FindZones request)

		{

			// Copies Id, Name and Limit field by field, so request.Query must be set; a null Query
			// throws here.
			return new Protocol.Client.Dto.ClientZoneDtos.FindZones(

				new Protocol.Client.Dto.ClientZoneDtos.ZoneQuery(request.Query.Id, request.Query.Name, request.Query.Limit));

		}



		/// <summary>

		/// Creates the response from data object.

		/// </summary>

		/// <param name="dto">The dto.</param>

		protected override Zone[] CreateResponseFromDataObject(Protocol.Client.Dto.ClientZoneDtos.FindZonesCompleted dto)

		{

			// A missing zone list and an empty one both yield a fresh empty array, so callers
			// never receive null.
			if(dto.Zones == null || dto.Zones.Length == 0)

				return new Zone[0];



			var result = new System.Collections.Generic.List<Zone>();



			foreach(var z in dto.Zones)

			{

				// Beacons follow the same rule: null or empty gives an empty ZoneBeacon array. A
				// zone whose Beacons is null still appears in the result, just with no beacons.
				// Each beacon's id is wrapped as DeviceId and its Added time goes through FromDto.
				var beacons = (z.Beacons == null || z.Beacons.Length == 0) ? new ZoneBeacon[0] :

					z.Beacons.Select(
						(s) => new ZoneBeacon(new DeviceId(s.Id), s.Radius, s.Added.FromDto())).ToArray();



				var zone = new Zone(
					z.Id, 
					z.Name,
					z.Created.FromDto(),
					z.Modified.FromDto(),
					beacons);



				result.Add(zone);

			}



			// Zones come out in the order the reply listed them.
			return result.ToArray();

		}



		#endregion

	}

}
