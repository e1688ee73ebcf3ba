namespace Veltelio.UnityWebService.Zones.Client
{
	[System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "10.5.2.0 (Newtonsoft.Json v11.0.0.0)")]
	public enum AlarmTypeCodes
	{

		Unknown = 0,

		GeneralAlarm = 1,

		PatientSignalAlarm = 2,

		FixedSocialCareAlarm = 4,

		Obsolete5 = 5,

		MobileAssaultAlarm = 6,

		FixedAssaultAlarm = 7,

		HighTemperatureAlarm = 8,

		LowTemperatureAlarm = 9,

		WanderingAlarm = 10,

		MobileSocialCareAlarm = 11,

		OutOfBedAlarm = 12,

		GpsTrackingAlarm = 13,

		MobileAssistanceAlarm = 14,

		OutOfRoomAlarm = 15,

		FireAlarm = 47,

		NotClosedAlarm = 899,

		NotOutOfBedAlarm = 900,

		InactivityAlarm = 901,

		Obsolete902 = 902,

		SoundLevelAlarm = 903,

		EpilepsyAlarm = 904,

		LowFoodIntakeAlarm = 905,

		PronePositionAlarm = 906,

		IncontinenceAlarm = 907,

		NotBackInBedAlarm = 908,

		StoveGuardAlarm = 909,

		WaterLeakageAlarm = 910,

		UprightInBedAlarm = 911,

		ActivityAlarm = 912,

		PersonEntersRoomAlarm = 913,

		OutOfChairAlarm = 914,

		TooLongGoneAlarm = 915,

		AbsenceAlarm = 916,

		MedicineNotTakenAlarm = 917,

		MedicinesNotTakenAlarm = 918,

		MedicineSoonEmptyAlarm = 919,

		MedicineEmptyAlarm = 920,

		RespirationRateAlarm = 921,

		OxygenSaturationAlarm = 922,

		OfflineAlert = 950,

		BatteryLowAlert = 951,

		BatteryFailureAlert = 952,

		JammedAlert = 953,

		PowerFailureAlert = 954,

		TamperAlert = 955,

		LowSignalAlert = 956,

		CriticallyLowBatteryAlert = 957,

		MalfunctionAlert = 966,

		MalfunctionContentContainerAlert = 967,

		MalfunctionExcessContainerAlert = 968,

		LoggedOutAlert = 980,

		HighEnergyAlert = 981,

		LowEnergyAlert = 982,

		LoadErrorAlert = 984,

		MaintenanceNeededAlert = 1001,

		PowerOverloadAlert = 1002,

		ConfigurationAlert = 1003,

		OutdatedSoftwareAlert = 1004,

		PowerOffAlert = 1005,

		LightsOnMiracle = 10003,

		LightsOffMiracle = 10004,

		LockedMiracle = 10007,

		UnlockedMiracle = 10008,

		DoorCallMiracle = 10009,

		OpenMiracle = 10010,

		ClosedMiracle = 10011,

		VideoSupervisionMiracle = 10012,

		DigitalSupervisionMiracle = 10013,

		MedicineTakenMiracle = 10014,

		PresentMiracle = 10015,

		TwoWaySpeechMiracle = 10016,

		RegularCallMiracle = 10017,

		SocialCareAlarmCallMiracle = 10018,

	}

}

namespace Veltelio.UnityWebService.Zones.Client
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
