namespace Veltelio.IndoorPositioning.Telnet
{
	/// <summary>
	/// Lines the admin console picks from at random when a session opens, logs in and closes.
	/// </summary>
	public static class Funnies
	{
		public static readonly string[] Welcomes =
		{
			"Knock knock. Who's there? Not you, until you give the password.",
			"All beacons are equal, but some are more equal than others.",
			"You are here. Probably."
		};

		public static readonly string[] Malaphors =
		{
			"We'll burn that bridge when we get to it.",
			"That's the way the cookie bounces.",
			"It's not rocket surgery."
		};

		public static readonly string[] Farewells =
		{
			"Bye. Mind the doors.",
			"So long, and thanks for all the beacons.",
			"See you on the other floor."
		};
	}
}
