/*
 * A mutable pair of a zone and an integer counter.
 */
namespace Veltelio.IndoorPositioning
{
	public class ZoneTransitionFilterCounter
	{
		public Zone Zone { get; set; }
		public int Counter { get; set; }
	}
}
