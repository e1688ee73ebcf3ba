/*
 * Maps the reply for all devices into an array of API Device objects, one per DTO entry and in the
 * same order. The field mapping is the one GetDeviceFormatter uses for a single device, so both
 * need the same edits.
 */
using Belretor.RENTEVAN.Protocol.Core.Dto;
using Belretor.RENTEVAN.Protocol.Client.Protocol;
using System.Linq;
using Belretor.RENTEVAN.API.Client.Devices;
using Belretor.RENTEVAN.API.Client.Devices.DeviceMode;
using Belretor.RENTEVAN.API.Client.Devices.Locking;
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Core.OutgoingRequests;
using Belretor.RENTEVAN.Common.Utils;
using static Belretor.RENTEVAN.Protocol.Client.Dto.ClientDeviceDtos;

namespace Belretor.RENTEVAN.API.Client.Internal.OutgoingRequests.Formatters
{

	internal class GetDevicesFormatter: OutgoingRequestFormatter<GetDevices, Client.Devices.Device[], GetAllCompleted>

	{

		public GetDevicesFormatter(): base(ClientMessageId.DEVICE_GET_ALL, ClientMessageId.DEVICE_GET_ALL_COMPLETED)

		{

		}

		#region Implementation of OutgoingRequestFormatter<GetDevices,Device[],GetAllCompleted>



		/// <summary>

		/// Creates the response from data object.

		/// </summary>

		/// <param name="dto">The dto.</param>

		protected override Client.Devices.Device[] CreateResponseFromDataObject(GetAllCompleted dto)

		{

			// A null list gives an empty array, unlike the single-device formatter, which returns
			// null. An empty list also ends as an empty array.
			if(dto.Devices == null)

				return new Client.Devices.Device[0];



			return dto.Devices

				.Select(d => new Client.Devices.Device
					(
					id: new DeviceId(d.Id),
					batteryLevel: d.BatteryLevel,
					modelNumber: d.ModelNumber,
					mode: Enumeration.Cast<DeviceMode>(d.Mode),
					firmwareVersion: d.Firmware,
					hardwareVersion: d.Hardware,
					networkLock: d.Lock,
					lastActive: d.LastActive.FromDto()
					)
				)
				.ToArray();

		}



		#endregion

	}

}
