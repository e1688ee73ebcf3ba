/*
 * Requests a device's profile by device id and copies the returned profile into an API Profile,
 * keeping the update time optional. The alias selects the API Profile type over other Profile
 * names imported here.
 */
using Belretor.RENTEVAN.Protocol.Client.Protocol;
using System;
using Belretor.RENTEVAN.API.Client.Devices;
using Belretor.RENTEVAN.API.Core.OutgoingRequests;
using static Belretor.RENTEVAN.Protocol.Client.Dto.ClientDeviceProfileDtos;
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Client.Devices.Profiles;
using Belretor.RENTEVAN.Protocol.Core.Dto;
using Profile = Belretor.RENTEVAN.API.Client.Devices.Profiles.Profile;

namespace Belretor.RENTEVAN.API.Client.Internal.OutgoingRequests.Formatters
{

	internal class GetDeviceProfileFormatter : OutgoingRequestFormatter<GetProfile, Profile, Get, GetCompleted>
	{

		public GetDeviceProfileFormatter() : base(ClientMessageId.DEVICE_PROFILE_GET, ClientMessageId.DEVICE_PROFILE_GET_COMPLETED)
		{



		}



		#region Implementation of OutgoingRequestFormatter<GetProfile,Profile,Get,GetCompleted>



		/// <summary>
		/// Creates the DTO object for specified request.
		/// </summary>
		/// <param name="request">The request.</param>
		/// <returns>
		/// DTO object ready to serialize.
		/// </returns>
		protected override Get CreateDataObjectFromRequest(GetProfile request)
		{
			return new Get((ulong) request.DeviceId);
		}



		/// <summary>
		/// Creates the response from data object.
		/// </summary>
		/// <param name="dto">The dto.</param>
		protected override Profile CreateResponseFromDataObject(GetCompleted dto)
		{
			// A reply with no profile yields null.
			if (dto.Profile == null) return null;

			var profile = dto.Profile;

			// The device id uses an explicit DeviceId conversion. Updated is nullable: with a
			// value it goes through FromDto; otherwise the profile carries a null DateTime?
			// instead of a default date.
			return new Profile(
				(DeviceId) profile.DeviceId,
				profile.ProfileId,
				profile.ProfileParameter,
				profile.Updated != null
					? profile.Updated.Value.FromDto()
					: (DateTime?)null);
		}



		#endregion

	}

}
