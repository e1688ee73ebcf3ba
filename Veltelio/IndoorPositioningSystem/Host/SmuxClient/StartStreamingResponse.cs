/*
 * Payload with a single Ok flag, which stays false unless set.
 */
namespace Veltelio.IndoorPositioningSystem.Host.SmuxClient
{
    public class StartStreamingResponse
    {
        public bool Ok { get; set; }
    }
}
