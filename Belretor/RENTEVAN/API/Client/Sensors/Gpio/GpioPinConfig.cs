/*
 * Byte GPIO pin setup covering pull-up and alarm choices, plus the Unchanged and Unknown markers.
 */
namespace Belretor.RENTEVAN.API.Client.Sensors.Gpio
{
	public enum GpioPinConfig : byte
	{
		NoPull = 0,
		Pullup = 1,
		NoPullWithAlarm = 2,
		PullupWithAlarm = 3,
		Unchanged = 8,
		Unknown = 255,
	}
}
