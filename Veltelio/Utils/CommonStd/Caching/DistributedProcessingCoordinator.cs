using System.Text;
using HashDepot;
using Veltelio.Utils.CommonStd.Logging;
using Veltelio.Utils.CommonStd.OperationContext;

namespace Veltelio.Utils.CommonStd.Caching;
/// <summary>
/// Decides whether this instance may handle a keyed job. The key is scoped by tenant hash and
/// component hash.
/// </summary>
public static class DistributedProcessingCoordinator
{
    /// <summary>
    /// Init the distributed processing coordinator mechanism with the custom provider.
    /// </summary>
    /// <param name="componentName">used for assigning keys to the majority processing</param>
    /// <param name="primaryDistributedProcessingCoordinatorProvider">provider used for consensus</param>
    public static void Init(string componentName, IDistributedProcessingCoordinator primaryDistributedProcessingCoordinatorProvider)
    {
        _componentName = componentName;
        // A null provider, or one whose Init fails, leaves no coordinator. CanProcess then lets
        // every instance process.
        if (primaryDistributedProcessingCoordinatorProvider != null)
        {
            if (primaryDistributedProcessingCoordinatorProvider.Init())
            {
                _distributedProcessingCoordinator = primaryDistributedProcessingCoordinatorProvider;

                Logger.Info($"Configured distributed processing coordinator as {primaryDistributedProcessingCoordinatorProvider.GetType().Name}");
            }
        }
    }

    /// <summary>
    /// Determines if this instance is the one that is allowed to coordinate
    /// </summary>
    /// 
    /// <remarks>Ensure <see cref="Init(string, IDistributedProcessingCoordinator)" />
    /// has been called first</remarks>
    /// 
    /// <returns>Returns whether it can process a key or not</returns>
    public static bool CanProcess(string key)
    {
        if (_distributedProcessingCoordinator != null)
        {
            // For tenant hash 12345, component hash 678 and key "sync", the key is
            // "12345_678_sync". A null component name throws here once a coordinator is set.
            return _distributedProcessingCoordinator.CanProcess($"{OperationContext.OperationContext.TenantId.GetHashCode()}_{Fnv1a.Hash32(Encoding.UTF8.GetBytes(_componentName))}_{key}");
        }

        // With no coordinator every instance returns true, so work may run on several instances.
        return true;
    }

    private static IDistributedProcessingCoordinator _distributedProcessingCoordinator;
    private static string _componentName;
}
