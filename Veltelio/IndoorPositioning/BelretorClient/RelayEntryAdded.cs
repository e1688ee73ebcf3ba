/*
 * Empty class with only a parameterless constructor; it carries no data.
 */
namespace Veltelio.IndoorPositioning.BelretorClient
{
    public class RelayEntryAdded
    {
        public RelayEntryAdded() { }
    }
}
