/*
 * Turns a profile-updated DTO into a ProfileUpdated event. The base constructor gets the protocol
 * message id and the subscription event number for this message kind.
 */
using Belretor.RENTEVAN.Protocol.Client.Protocol;
using Belretor.RENTEVAN.API.Core.Subscriptions;
using Belretor.RENTEVAN.Protocol.Client.Dto;


namespace Belretor.RENTEVAN.API.Client.Internal.Subscriptions.Formatters
{
    using Belretor.RENTEVAN.API.Client.Devices.Profiles;
    using Belretor.RENTEVAN.API.Common;

    using ClientDeviceProfileDtos = Belretor.RENTEVAN.Protocol.Client.Dto.ClientDeviceProfileDtos;

    internal class ProfileUpdatedFormatter : SubscriptionFormatter<ProfileUpdated, ClientDeviceProfileDtos.Updated>
    {
        public ProfileUpdatedFormatter()
            : base(ClientMessageId.DEVICE_PROFILE_UPDATED, (ushort)SubscriptionEventType.DeviceProfileUpdated)
        {
        }

        protected override ProfileUpdated CreateEvent(ClientDeviceProfileDtos.Updated dto)
        {
            // This takes the same device, profile id and parameter order as the failure formatter,
            // but without a reason.
            return new ProfileUpdated(new DeviceId(dto.DeviceId), dto.ProfileId, dto.ProfileParameter);
        }
    }
}
