/*
 * Contract deciding, after a bool-returning Init, whether a key may be processed, optionally for a
 * duration.
 */
using System;

namespace Veltelio.Utils.CommonStd
{
    public interface IDistributedProcessingCoordinator
    {
        bool Init();

        bool CanProcess(string key, TimeSpan? duration = null);
    }
}
