/*
 * Device contract with a settable string id and an optional position.
 */
namespace Veltelio.IndoorPositioning;
public interface IDevice
{
    public string Id { get; set; }

    public Position? Position { get; set; }
}
