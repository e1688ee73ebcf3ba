namespace Veltelio.UnityWebService.Client
{
	/// <summary>
	/// The host imports this with "using static"; none of its members is called yet, so it has none.
	/// </summary>
	public static class DataServer
	{
	}
}
