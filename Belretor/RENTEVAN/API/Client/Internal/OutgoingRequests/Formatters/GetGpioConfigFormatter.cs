/*
 * Requests the configuration of one GPIO pin on a device and turns the reply into a
 * GpioConfigState. The alias makes GetGpioConfig the API request, so the protocol DTO of the same
 * name is written fully qualified.
 */
using Belretor.RENTEVAN.Protocol.Client.Protocol;
using Belretor.RENTEVAN.API.Client.Sensors.Gpio;
using Belretor.RENTEVAN.API.Core.OutgoingRequests;
using static Belretor.RENTEVAN.Protocol.Client.Dto.ClientDeviceGpioDtos;
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.Protocol.Core.Dto;
using GetGpioConfig = Belretor.RENTEVAN.API.Client.Sensors.Gpio.GetGpioConfig;

namespace Belretor.RENTEVAN.API.Client.Internal.OutgoingRequests.Formatters
{
	internal class GetGpioConfigFormatter : OutgoingRequestFormatter<GetGpioConfig, GpioConfigState, Protocol.Client.Dto.ClientDeviceGpioDtos.GetGpioConfig, GetGpioConfigCompleted>
	{

		public GetGpioConfigFormatter() : base(ClientMessageId.DEVICE_GPIO_CONFIG_GET, ClientMessageId.DEVICE_GPIO_CONFIG_GET_COMPLETED)
		{



		}



		#region Implementation of OutgoingRequestFormatter<GetGpioConfig,GpioConfigState,GetGpioConfig,GetGpioConfigCompleted>



		/// <summary>
		/// Creates the DTO object for specified request.
		/// </summary>
		/// <param name="request">The request.</param>
		/// <returns>
		/// DTO object ready to serialize.
		/// </returns>
		protected override Protocol.Client.Dto.ClientDeviceGpioDtos.GetGpioConfig CreateDataObjectFromRequest(GetGpioConfig request)
		{
			// The pin number travels alongside the device id, which is converted with ToULong.
			return new Protocol.Client.Dto.ClientDeviceGpioDtos.GetGpioConfig(request.DeviceId.ToULong(), request.PinNumber);
		}



		/// <summary>
		/// Creates the response from data object.
		/// </summary>
		/// <param name="dto">The dto.</param>
		protected override GpioConfigState CreateResponseFromDataObject(GetGpioConfigCompleted dto)
		{
			// A reply without a pin configuration returns null.
			if (dto.GpioConfig == null) return null;

			var pinConfig = dto.GpioConfig;

			// PropertyValue is turned into GpioPinConfig with a plain cast, not Enumeration.Cast
			// as in other formatters. pinConfig and dto.GpioConfig refer to the same record, so
			// both timestamps come from it too, each through FromDto.
			return new GpioConfigState(
				(DeviceId) pinConfig.DeviceId,
				pinConfig.PinNumber,
				(GpioPinConfig) pinConfig.PropertyValue,
				dto.GpioConfig.LastTransition.FromDto(),
				dto.GpioConfig.LastUpdate.FromDto());

		}



		#endregion

	}

}
