/*
 * Fetches the current humidity reading for one device and copies it into an API HumidityReading
 * with device id, humidity value and update time. The alias chooses the API HumidityReading over
 * other imported names.
 */
using Belretor.RENTEVAN.Protocol.Client.Protocol;
using Belretor.RENTEVAN.API.Client.Sensors.Humidity;
using Belretor.RENTEVAN.API.Core.OutgoingRequests;
using static Belretor.RENTEVAN.Protocol.Client.Dto.ClientSensorDtos;
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.Protocol.Core.Dto;
using HumidityReading = Belretor.RENTEVAN.API.Client.Sensors.Humidity.HumidityReading;

namespace Belretor.RENTEVAN.API.Client.Internal.OutgoingRequests.Formatters
{
	internal class GetHumidityReadingFormatter: OutgoingRequestFormatter<GetHumidityReading, HumidityReading, GetHumidity, GetHumidityCompleted>

	{

		public GetHumidityReadingFormatter(): base(ClientMessageId.DEVICE_HUMIDITY_READING_GET, ClientMessageId.DEVICE_HUMIDITY_READING_GET_COMPLETED)

		{



		}



		#region Implementation of OutgoingRequestFormatter<GetHumidityReading,HumidityReading,GetHumidity,GetHumidityCompleted>



		/// <summary>

		/// Creates the DTO object for specified request.

		/// </summary>

		/// <param name="request">The request.</param>

		/// <returns>

		/// DTO object ready to serialize.

		/// </returns>

		protected override GetHumidity CreateDataObjectFromRequest(GetHumidityReading request)

		{

			// Only the device id is sent, converted via ToULong.
			return new GetHumidity(request.DeviceId.ToULong());

		}



		/// <summary>

		/// Creates the response from data object.

		/// </summary>

		/// <param name="dto">The dto.</param>

		protected override HumidityReading CreateResponseFromDataObject(GetHumidityCompleted dto)

		{

			// Without a reading in the reply, the result is null.
			if(dto.HumidityReading == null) return null;



			var reading = dto.HumidityReading;



			// The DTO's DeviceId is converted with an explicit DeviceId conversion and Updated
			// through FromDto. The humidity value is passed unchanged.
			return new HumidityReading(
				(DeviceId)reading.DeviceId,
				reading.Humidity,
				reading.Updated.FromDto());

		}



		#endregion

	}

}
