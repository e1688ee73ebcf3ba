/*
 * Fetches one beacon by id: the request id is cast to ulong for the protocol Get DTO, and the
 * reply's beacon record is copied into an API Beacon. The alias fixes Beacon to the API type among
 * the imported names. The field mapping matches GetBeaconsFormatter, so a change to one usually
 * belongs in both.
 */
using Belretor.RENTEVAN.Protocol.Core.Dto;
using Belretor.RENTEVAN.Protocol.Client.Protocol;
using Belretor.RENTEVAN.API.Client.Beacons;
using Belretor.RENTEVAN.API.Client.Devices.DeviceMode;
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Core.OutgoingRequests;
using Belretor.RENTEVAN.Common.Utils;
using static Belretor.RENTEVAN.Protocol.Client.Dto.ClientBeaconDtos;
using Beacon = Belretor.RENTEVAN.API.Client.Beacons.Beacon;

namespace Belretor.RENTEVAN.API.Client.Internal.OutgoingRequests.Formatters
{
	internal class GetBeaconFormatter : OutgoingRequestFormatter<GetBeacon, Beacon, Get, GetCompleted>

	{

		public GetBeaconFormatter(): base(ClientMessageId.BEACON_GET, ClientMessageId.BEACON_GET_COMPLETED)

		{



		}



		#region Implementation of OutgoingRequestFormatter<GetBeacon,Beacon,Get,GetCompleted>



		/// <summary>

		/// Creates the DTO object for specified request.
		/// </summary>
		/// <param name="request">The request.</param>
		/// <returns>
		/// DTO object ready to serialize.
		/// </returns>
		protected override Get CreateDataObjectFromRequest(GetBeacon request)

		{

			// This is an explicit cast, unlike the ToULong conversion several other formatters use
			// for device ids.
			return new Get((ulong)request.Id);

		}



		/// <summary>

		/// Creates the response from data object.

		/// </summary>

		/// <param name="dto">The dto.</param>

		protected override Beacon CreateResponseFromDataObject(GetCompleted dto)

		{

			var source = dto.Beacon;



			// An absent beacon maps to null, not to an empty object, so callers must check the
			// result.
			if (source == null)

				return null;



			// Parent and gateway ids are wrapped as DeviceId like the beacon's own id. The mode
			// goes through Enumeration.Cast and the last-active time through FromDto.
			return new Beacon
				(
				id: new DeviceId(source.Id),
				parentId: new DeviceId(source.ParentId),
				gatewayId: new DeviceId(source.GatewayId),
				batteryLevel: source.BatteryLevel,
				deviceMode: Enumeration.Cast<DeviceMode>(source.Mode),
				scanWindow: source.ScanWindow,
				firmwareVersion: source.Firmware,
				hardwareVersion: source.Hardware,
				lastActive: source.LastActive.FromDto()
				);

		}



		#endregion

	}

}
