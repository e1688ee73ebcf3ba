/*
 * Reads the level of one GPIO pin on a device and maps the reply to a GpioLevelState. The aliases
 * pin GpioLevel and GetGpioLevel to the API types, so the protocol DTO named GetGpioLevel is
 * written fully qualified.
 */
using Belretor.RENTEVAN.Protocol.Client.Protocol;
using Belretor.RENTEVAN.API.Client.Sensors.Gpio;
using Belretor.RENTEVAN.API.Core.OutgoingRequests;
using static Belretor.RENTEVAN.Protocol.Client.Dto.ClientDeviceGpioDtos;
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.Protocol.Core.Dto;
using GpioLevel = Belretor.RENTEVAN.API.Client.Sensors.Gpio.GpioLevel;
using GetGpioLevel = Belretor.RENTEVAN.API.Client.Sensors.Gpio.GetGpioLevel;

namespace Belretor.RENTEVAN.API.Client.Internal.OutgoingRequests.Formatters
{
	internal class GetGpioLevelFormatter : OutgoingRequestFormatter<GetGpioLevel, GpioLevelState, Protocol.Client.Dto.ClientDeviceGpioDtos.GetGpioLevel, GetGpioLevelCompleted>
	{

		public GetGpioLevelFormatter() : base(ClientMessageId.DEVICE_GPIO_LEVEL_GET, ClientMessageId.DEVICE_GPIO_LEVEL_GET_COMPLETED)
		{



		}



		#region Implementation of OutgoingRequestFormatter<GetGpioLevel,GpioLevelState,GetGpioLevel,GetGpioLevelCompleted>



		/// <summary>
		/// Creates the DTO object for specified request.
		/// </summary>
		/// <param name="request">The request.</param>
		/// <returns>
		/// DTO object ready to serialize.
		/// </returns>
		protected override Protocol.Client.Dto.ClientDeviceGpioDtos.GetGpioLevel CreateDataObjectFromRequest(GetGpioLevel request)
		{
			// The device id goes through ToULong and the pin number is passed unchanged.
			return new Protocol.Client.Dto.ClientDeviceGpioDtos.GetGpioLevel(request.DeviceId.ToULong(), request.PinNumber);
		}



		/// <summary>
		/// Creates the response from data object.
		/// </summary>
		/// <param name="dto">The dto.</param>
		protected override GpioLevelState CreateResponseFromDataObject(GetGpioLevelCompleted dto)
		{
			// A reply with no level record returns null.
			if (dto.GpioLevel == null) return null;

			var pinLevel = dto.GpioLevel;

			// PropertyValue becomes a GpioLevel by plain cast. The last transition and last update
			// are read from the same record as pinLevel and converted with FromDto.
			return new GpioLevelState(
				(DeviceId) pinLevel.DeviceId,
				pinLevel.PinNumber,
				(GpioLevel) pinLevel.PropertyValue,
				dto.GpioLevel.LastTransition.FromDto(),
				dto.GpioLevel.LastUpdate.FromDto());
		}



		#endregion

	}

}
