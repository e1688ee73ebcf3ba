/*
 * Turns the reply for all beacons into an API Beacon array, element by element and in the order
 * received. Only the response side is overridden, and the base gets a single protocol type
 * argument. The per-beacon mapping repeats the one in GetBeaconFormatter.
 */
using Belretor.RENTEVAN.Protocol.Core.Dto;
using Belretor.RENTEVAN.Protocol.Client.Protocol;
using System.Linq;
using Belretor.RENTEVAN.API.Client.Beacons;
using Belretor.RENTEVAN.API.Client.Devices.DeviceMode;
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Core.OutgoingRequests;
using Belretor.RENTEVAN.Common.Utils;
using static Belretor.RENTEVAN.Protocol.Client.Dto.ClientBeaconDtos;
using Beacon = Belretor.RENTEVAN.API.Client.Beacons.Beacon;

namespace Belretor.RENTEVAN.API.Client.Internal.OutgoingRequests.Formatters
{

	internal class GetBeaconsFormatter: OutgoingRequestFormatter<GetBeacons, Beacon[], GetAllCompleted>

	{

		public GetBeaconsFormatter(): base(ClientMessageId.BEACON_GET_ALL, ClientMessageId.BEACON_GET_ALL_COMPLETED)

		{



		}



		#region Implementation of OutgoingRequestFormatter<GetBeacons,Beacon[],GetAllCompleted>



		/// <summary>

		/// Creates the response from data object.

		/// </summary>

		/// <param name="dto">The dto.</param>

		protected override Beacon[] CreateResponseFromDataObject(GetAllCompleted dto)

		{

			// A null list yields an empty array, whereas the single-beacon formatter returns null
			// for a missing beacon. An empty list also ends as an empty array through Select.
			if(dto.Beacons == null)

				return new Beacon[0];



			return dto.Beacons

				.Select(b => new Beacon
					(
					id: new DeviceId(b.Id),
					parentId: new DeviceId(b.ParentId),
					gatewayId: new DeviceId(b.GatewayId),
					batteryLevel: b.BatteryLevel,
					deviceMode: Enumeration.Cast<DeviceMode>(b.Mode),
					scanWindow: b.ScanWindow,
					firmwareVersion: b.Firmware,
					hardwareVersion: b.Hardware,
					lastActive: b.LastActive.FromDto()
					)
				)
				.ToArray();

		}



		#endregion

	}

}
