namespace Veltelio.Utils.CommonStd
{
    /// <summary>
    /// Implemented status to report back status on if this instance of an object can keep being active -  used in conjunction with <see cref="IDistributedProcessingCoordinator"/> implementation .
    /// </summary>
    public interface IIsAliveMonitor
    {
        bool IsAlive { get; } //returns false if someone has notified of an ongoing problem - like not being able to reach a dependent service of a revocation message etc - override as needed.
    }
}
