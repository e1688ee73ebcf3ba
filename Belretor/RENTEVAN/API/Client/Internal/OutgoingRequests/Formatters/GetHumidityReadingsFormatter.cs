/*
 * Converts the reply carrying every humidity reading into an array of API HumidityReading objects,
 * in the order received. Only the response side is overridden.
 */
using Belretor.RENTEVAN.Protocol.Client.Protocol;
using System;
using System.Linq;
using Belretor.RENTEVAN.API.Client.Sensors.Humidity;
using Belretor.RENTEVAN.API.Core.OutgoingRequests;
using static Belretor.RENTEVAN.Protocol.Client.Dto.ClientSensorDtos;
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.Protocol.Core.Dto;
using HumidityReading = Belretor.RENTEVAN.API.Client.Sensors.Humidity.HumidityReading;

namespace Belretor.RENTEVAN.API.Client.Internal.OutgoingRequests.Formatters
{

	internal class GetHumidityReadingsFormatter : OutgoingRequestFormatter<GetHumidityReadings, HumidityReading[], GetHumidityAllCompleted>
	{

		public GetHumidityReadingsFormatter() : base(ClientMessageId.DEVICE_HUMIDITY_READING_GET_ALL, ClientMessageId.DEVICE_HUMIDITY_READING_GET_ALL_COMPLETED)

		{



		}



		#region Implementation of OutgoingRequestFormatter<GetHumidityReadings, HumidityReading[], GetHumidityAllCompleted>



		/// <summary>
		/// Creates the response from data object.
		/// </summary>
		/// <param name="dto">The dto.</param>
		/// <returns>Object.</returns>
		protected override HumidityReading[] CreateResponseFromDataObject(GetHumidityAllCompleted dto)
		{
			// A null list becomes an empty array, so the result is never null.
			if (dto.HumidityReadings == null)
				return new HumidityReading[0];

			return dto.HumidityReadings.Select(x =>
					{
						// Each element is mapped the way GetHumidityReadingFormatter maps a single
						// reading.
						return new HumidityReading((DeviceId)x.DeviceId, x.Humidity, x.Updated.FromDto());
					}).ToArray();
		}



		#endregion



	}

}
