/*
 * Asks for one device's usage state and turns the reply into a DeviceUsage holding the in-use flag
 * and two converted timestamps.
 */
using Belretor.RENTEVAN.Protocol.Core.Dto;
using Belretor.RENTEVAN.Protocol.Client.Protocol;
using Belretor.RENTEVAN.API.Client.Devices.Usage;
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Core.OutgoingRequests;
using static Belretor.RENTEVAN.Protocol.Client.Dto.ClientDeviceUsageDtos;

namespace Belretor.RENTEVAN.API.Client.Internal.OutgoingRequests.Formatters
{

	internal class GetDeviceUsageFormatter : OutgoingRequestFormatter<GetDeviceUsage, DeviceUsage, Get, GetCompleted>
	{

		public GetDeviceUsageFormatter() : base(ClientMessageId.DEVICE_USAGE_GET, ClientMessageId.DEVICE_USAGE_GET_COMPLETED)
		{



		}



		#region Implementation of OutgoingRequestFormatter<GetDeviceUsage, DeviceUsage, Get, GetCompleted>


		/// <summary>
		/// Creates the DTO object for specified request.
		/// </summary>
		/// <param name="request">The request.</param>
		/// <returns>DTO object ready to serialize.</returns>
		protected override Get CreateDataObjectFromRequest(GetDeviceUsage request)
		{
			// The device id goes through ToULong, not a plain cast.
			return new Get(request.DeviceId.ToULong());
        }



        /// <summary>
        /// Creates the response from data object.
        /// </summary>
        /// <param name="dto">The dto.</param>
        /// <returns>Object.</returns>
        protected override DeviceUsage CreateResponseFromDataObject(GetCompleted dto)
		{
			// A reply with null usage returns null.
			if (dto.Usage == null) return null;

			var datetime = dto.Usage.Updated.FromDto();
			var inUseChangedAt = dto.Usage.InUseChangedAt.FromDto();

			// The constructor takes the in-use change time before the update time, the reverse of
			// the order they are converted above. Swapping these arguments would silently exchange
			// the two timestamps.
			return new DeviceUsage((DeviceId)dto.Usage.DeviceId, dto.Usage.InUse, inUseChangedAt, datetime);
		}



		#endregion

	}

}
