namespace Veltelio.UnityWebService.Client
{
    [System.CodeDom.Compiler.GeneratedCode("NSwag", "13.18.2.0 (NJsonSchema v10.8.0.0 (Newtonsoft.Json v11.0.0.0))")]
    public interface IUsersClient : Veltelio.UnityWebService.Client.IUnityApiClientBase
    {
        System.Threading.Tasks.Task<GetUserDetailsResponse> GetUserDetailsAsync(string userIdentifier, string include = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        System.Threading.Tasks.Task<GetUserProjectsResponse> GetUserProjectsAsync(string userIdentifier, string include = null, bool? installerProjectsOnly = null, string siteIdentifier = null, ProjectPermission? permission = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<UserResidentEntry>> GetResidentsAsync(string userIdentifier, string include = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<ResidentRelativeEntry>> GetResidentRelativesAsync(string userIdentifier, System.Guid residentUserId, string include, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        System.Threading.Tasks.Task<GetRelativeNotificationRuleResponse> GetResidentRelativeNotificationRuleAsync(string userIdentifier, System.Guid residentUserId, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        System.Threading.Tasks.Task SetResidentRelativeNotificationRuleAsync(string userIdentifier, System.Guid residentUserId, RelativeRule relativeRule = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<CallOption>> GetResidentCallOptionsAsync(string userIdentifier, System.Guid residentUserId, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        System.Threading.Tasks.Task<GetUserPositionResponse> GetResidentPositionsAsync(string userIdentifier, System.Guid residentUserId, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        System.Threading.Tasks.Task<GetUserMySiteInfoResponse> GetMySiteInfoAsync(string include = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        System.Threading.Tasks.Task<GetUserSiteInfoResponse> GetUserSiteInfoAsync(string userIdentifier, string siteIdentifier, string include = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        System.Threading.Tasks.Task<GetUserSiteActionOptionsResponse> GetUserSiteActionsAsync(string userIdentifier, string siteIdentifier, string include = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        System.Threading.Tasks.Task<GetUserIndoorPositionResponse> GetUserIndoorPositionAsync(string userIdentifier, string siteIdentifier, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        System.Threading.Tasks.Task<GetUserAvailabilityResponse> GetUserAvailabilityAsync(string userIdentifier, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        System.Threading.Tasks.Task SetUserAvailabilityAsync(string userIdentifier, AvailabilitySettings availability = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        System.Threading.Tasks.Task<UserPrivacyPolicyResponse> GetUserConsentAsync(string userIdentifier, UserConsentType consentType, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        System.Threading.Tasks.Task UpdateUserConsentAsync(string userIdentifier, UserConsentType consentType, UpdateUserConsentRequest request = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        System.Threading.Tasks.Task UpdateEmailAsync(string userIdentifier, string email, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        System.Threading.Tasks.Task UpdatePhoneNumberAsync(string userIdentifier, string phoneNumber, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        System.Threading.Tasks.Task UpdateNameAsync(string userIdentifier, string name, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        System.Threading.Tasks.Task UpdateProfileImageAsync(string userIdentifier, byte[] imageData = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        System.Threading.Tasks.Task<GetSiteResidentsResponse> GetSiteResidentsAsync(string siteIdentifier, string include = null, string filterResidenceZoneIdentifier = null, int? pageNumber = null, int? pageSize = null, string searchTerm = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        System.Threading.Tasks.Task<GetSiteEmployeesResponse> GetSiteEmployeesAsync(string siteIdentifier, string include = null, int? pageNumber = null, int? pageSize = null, string searchTerm = null, System.Collections.Generic.IEnumerable<ClientType> filterLoggedIntoClientTypes = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
    }

    [System.CodeDom.Compiler.GeneratedCode("NSwag", "13.18.2.0 (NJsonSchema v10.8.0.0 (Newtonsoft.Json v11.0.0.0))")]
    public interface IZonesClient : Veltelio.UnityWebService.Client.IUnityApiClientBase
    {
        System.Threading.Tasks.Task<string> GetZoneDisplayInformationAsync(System.Guid zoneId, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        System.Threading.Tasks.Task<FileResponse> GetZoneImageAsync(System.Guid zoneId, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        System.Threading.Tasks.Task<GetZoneChildrenResponse> GetZoneChildrenAsync(System.Guid zoneId, string include = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        System.Threading.Tasks.Task<GetZoneDetailsResponse> GetZoneDetailsAsync(System.Guid zoneId, string include = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<GetZoneResidentItem>> GetZoneResidentsAsync(System.Guid zoneId, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<CallOption>> GetZoneCallOptionsAsync(System.Guid zoneId, bool? includeAll = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        System.Threading.Tasks.Task RemoveAllZonePresenceAsync(System.Guid zoneId, DeleteZonePresenceRequest request = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        System.Threading.Tasks.Task UpdateZonePresenceAsync(System.Guid zoneId, UpdateZonePresenceRequest request = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        System.Threading.Tasks.Task UpdateZoneAssistanceAsync(System.Guid zoneId, UpdateZoneAssistanceRequest request = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.18.2.0 (NJsonSchema v10.8.0.0 (Newtonsoft.Json v11.0.0.0))")]
    public enum ProjectTag
    {
        Obsolete0 = 0,
        FireCentral = 1,
        FixedSocialCareAlarms = 2,
        Obsolete3 = 3,
        Obsolete4 = 4,
        Obsolete5 = 5,
        Obsolete6 = 6,
        Obsolete7 = 7,
        DoorPhone = 8,
        PatientSignal = 9,
        ClimaxGx8 = 10,
        MobileSocialCareAlarms = 11,
        DigitalSupervision = 12,
        Care4Life = 13,
        MobileAssaultAlarms = 14,
        Obsolete15 = 15,
        IntegrationPartner = 16,
        HealthFacility = 17,
        CustomPartner = 18,
        IdentityTags = 19,
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.18.2.0 (NJsonSchema v10.8.0.0 (Newtonsoft.Json v11.0.0.0))")]
    public enum ZoneSubType
    {
        Unspecified = 0,
        Kitchen = 1,
        Bathroom = 2,
        Livingroom = 3,
        Bedroom = 4,
        Hall = 5,
        Basement = 6,
        Corridor = 7,
        Office = 8,
        Attic = 9,
        Storage = 10,
        RoomSection = 11,
        House = 1001,
        Apartment = 1002,
        Room = 1003,
        GeographicArea = 2001,
        BuildingArea = 2002,
        Building = 2003,
        BuildingSection = 2004,
        BuildingFloor = 2005,
    }

}
