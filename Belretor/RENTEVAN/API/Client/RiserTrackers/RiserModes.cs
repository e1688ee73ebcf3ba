/*
 * Int flag set of riser modes, so Storage | Wet equals 5.
 */
namespace Belretor.RENTEVAN.API.Client.RiserTrackers
{
	[System.Flags]
	public enum RiserModes
	{
		Storage = 1,
		Deck = 1 << 1,
		Wet = 1 << 2,
	}
}
