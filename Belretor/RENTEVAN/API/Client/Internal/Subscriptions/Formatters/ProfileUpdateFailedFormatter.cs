/*
 * Turns a profile-update failure DTO into a ProfileUpdateFailed event. The constructor hands the
 * base formatter the protocol message id and the subscription event number for this message kind.
 */
using Belretor.RENTEVAN.Protocol.Client.Protocol;
using Belretor.RENTEVAN.API.Core.Subscriptions;
using Belretor.RENTEVAN.Protocol.Client.Dto;


namespace Belretor.RENTEVAN.API.Client.Internal.Subscriptions.Formatters
{
    using Belretor.RENTEVAN.API.Client.Devices.Profiles;
    using Belretor.RENTEVAN.API.Common;

    using ClientDeviceProfileDtos = Belretor.RENTEVAN.Protocol.Client.Dto.ClientDeviceProfileDtos;

    internal class ProfileUpdateFailedFormatter : SubscriptionFormatter<ProfileUpdateFailed, ClientDeviceProfileDtos.UpdateFailed>
    {
        public ProfileUpdateFailedFormatter()
            : base(ClientMessageId.DEVICE_PROFILE_UPDATE_FAILED, (ushort)SubscriptionEventType.DeviceProfileUpdateFailed)
        {
        }

        protected override ProfileUpdateFailed CreateEvent(ClientDeviceProfileDtos.UpdateFailed dto)
        {
            // Arguments go in the order device, profile id, profile parameter, reason. The reason
            // is cast by number, so an unknown wire value becomes an unnamed enum value.
            return new ProfileUpdateFailed(new DeviceId(dto.DeviceId), dto.ProfileId, dto.ProfileParameter, (ProfileUpdateFailedReason)dto.Reason);
        }
    }
}
