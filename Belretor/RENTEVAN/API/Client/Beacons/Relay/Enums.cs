/*
 * Byte enums for relays: the target kind, a relay bit mask and command status codes.
 */
namespace Belretor.RENTEVAN.API.Client.Beacons.Relay
{
	public enum RelayEntryType : byte
	{
		Device = 0,
		Group = 1,
	}

	[System.Flags]
	public enum RelayState : byte
	{
		None = 0,
		/// <summary>
		/// Relay1 is the top bit, so Relay1 | Relay8 is 0x81.
		/// </summary>
		Relay1 = 0x80,
		Relay2 = 0x40,
		Relay3 = 0x20,
		Relay4 = 0x10,
		Relay5 = 0x08,
		Relay6 = 0x04,
		Relay7 = 0x02,
		Relay8 = 0x01,
		All = 0xff
	}

	public enum StatusCode : byte
	{
		Success = 0,
		AlreadyPending = 1,
		NotConnected = 2,
		Timeout = 3,
		Error = 4,
	}
}
