/*
 * Four nullable flags, so an unset flag stays null and can be told apart from an explicit false.
 */
namespace Veltelio.IndoorPositioningSystem.Host.SmuxClient
{
    public class NotifyUpdateProperty
    {
        public bool? Create { get; set; }

        public bool? Delete { get; set; }

        public bool? Data { get; set; }

        public bool? AttachedUsers { get; set; }
    }
}
