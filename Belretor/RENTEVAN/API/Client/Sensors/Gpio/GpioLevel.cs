/*
 * Byte reading of a GPIO pin level, with 255 reserved for Unknown.
 */
namespace Belretor.RENTEVAN.API.Client.Sensors.Gpio
{
	public enum GpioLevel : byte
	{
		Low = 0,
		High = 1,
		Unknown = 255,
	}
}
