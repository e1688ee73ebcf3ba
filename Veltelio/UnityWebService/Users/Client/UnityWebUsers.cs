namespace Veltelio.UnityWebService.Users.Client
{
	[System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "10.5.2.0 (Newtonsoft.Json v11.0.0.0)")]
	public enum ProjectTag
	{

		Obsolete0 = 0,

		FireCentral = 1,

		FixedSocialCareAlarms = 2,

		SmartHouse = 3,

		Obsolete4 = 4,

		Obsolete5 = 5,

		VideoSupervision = 6,

		IndoorPositioning = 7,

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

	}

}

namespace Veltelio.UnityWebService.Users.Client
{
	[System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "10.5.2.0 (Newtonsoft.Json v11.0.0.0)")]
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
