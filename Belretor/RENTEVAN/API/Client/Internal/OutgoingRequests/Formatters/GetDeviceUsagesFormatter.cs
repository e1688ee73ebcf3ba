/*
 * Converts the reply listing all device usages into a DeviceUsage array, one entry per DTO in the
 * order received. Only the response side is overridden.
 */
using Belretor.RENTEVAN.Protocol.Core.Dto;
using Belretor.RENTEVAN.Protocol.Client.Protocol;
using System.Linq;
using Belretor.RENTEVAN.API.Client.Devices.Usage;
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Core.OutgoingRequests;
using static Belretor.RENTEVAN.Protocol.Client.Dto.ClientDeviceUsageDtos;

namespace Belretor.RENTEVAN.API.Client.Internal.OutgoingRequests.Formatters
{

	internal class GetDeviceUsagesFormatter: OutgoingRequestFormatter<GetDeviceUsages, DeviceUsage[],GetAllCompleted>
	{

		public GetDeviceUsagesFormatter(): base(ClientMessageId.DEVICE_USAGE_GET_ALL, ClientMessageId.DEVICE_USAGE_GET_ALL_COMPLETED)

		{



		}



		#region Implementation of OutgoingRequestFormatter<GetDeviceUsages, DeviceUsage[], GetAllCompleted>



		/// <summary>
		/// Creates the response from data object.
		/// </summary>
		/// <param name="dto">The dto.</param>
		/// <returns>Object.</returns>
		protected override DeviceUsage[] CreateResponseFromDataObject(GetAllCompleted dto)
		{
			// A null list gives an empty array, so callers can enumerate the result without a null
			// check.
			if (dto.Usages == null)
				return new DeviceUsage[0];

			return dto.Usages
				.Select(u =>
				{
					var datetime = u.Updated.FromDto();
					var inUseChangedAt = u.InUseChangedAt.FromDto();

					// Uses the same argument order as GetDeviceUsageFormatter: in-use change time
					// first, then update time.
					return new DeviceUsage((DeviceId) u.DeviceId, u.InUse, inUseChangedAt, datetime);
				})
				.ToArray();
		}



		#endregion



	}

}
