/*
 * Byte kinds of node in the network tree: gateway, beacon or device.
 */
namespace Belretor.RENTEVAN.API.Client.NetworkTree
{
	public enum NodeType : byte
	{
		Gateway = 0, 
		Beacon = 1,
		Device = 2
	}
}
