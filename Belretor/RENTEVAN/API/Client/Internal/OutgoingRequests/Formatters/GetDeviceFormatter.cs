/*
 * Fetches a single device: the request id is cast to ulong for the Get DTO, and the reply's device
 * record becomes an API Device. The type is written as Client.Devices.Device throughout to pick
 * the API class explicitly. GetDevicesFormatter carries the same field mapping for lists.
 */
using Belretor.RENTEVAN.Protocol.Core.Dto;
using Belretor.RENTEVAN.Protocol.Client.Protocol;
using Belretor.RENTEVAN.API.Client.Devices;
using Belretor.RENTEVAN.API.Client.Devices.DeviceMode;
using Belretor.RENTEVAN.API.Client.Devices.Locking;
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Core.OutgoingRequests;
using Belretor.RENTEVAN.Common.Utils;
using static Belretor.RENTEVAN.Protocol.Client.Dto.ClientDeviceDtos;

namespace Belretor.RENTEVAN.API.Client.Internal.OutgoingRequests.Formatters
{
	internal class GetDeviceFormatter : OutgoingRequestFormatter<GetDevice, Client.Devices.Device, Get, GetCompleted>
	{

		public GetDeviceFormatter() : base(ClientMessageId.DEVICE_GET, ClientMessageId.DEVICE_GET_COMPLETED)
		{



		}



		#region Implementation of OutgoingRequestFormatter<GetDevice,Device,Get,GetCompleted>



		/// <summary>
		/// Creates the DTO object for specified request.
		/// </summary>
		/// <param name="request">The request.</param>
		/// <returns>
		/// DTO object ready to serialize.
		/// </returns>
		protected override Get CreateDataObjectFromRequest(GetDevice request)
		{
			return new Get((ulong) request.Id);
		}



		/// <summary>
		/// Creates the response from data object.
		/// </summary>
		/// <param name="dto">The dto.</param>
		protected override Client.Devices.Device CreateResponseFromDataObject(GetCompleted dto)
		{
			var source = dto.Device;

			// No device record in the reply gives null rather than a default device.
			if (source == null)
				return null;

			// The DTO's Lock value goes straight into networkLock. Mode is converted with
			// Enumeration.Cast and the last-active time with FromDto.
			return new Client.Devices.Device(
				id: new DeviceId(source.Id),
				batteryLevel: source.BatteryLevel,
				modelNumber: source.ModelNumber,
				mode: Enumeration.Cast<DeviceMode>(source.Mode),
				firmwareVersion: source.Firmware,
				hardwareVersion: source.Hardware,
				networkLock: source.Lock,
				lastActive: source.LastActive.FromDto());
		}



		#endregion

	}

}
