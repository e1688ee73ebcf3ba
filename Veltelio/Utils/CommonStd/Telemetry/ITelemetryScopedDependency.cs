/*
 * Disposable dependency telemetry scope; OnSuccess receives a callback supplying dependency
 * content.
 */
using System;

namespace Veltelio.Utils.CommonStd.Telemetry
{
    public interface ITelemetryScopedDependency : IDisposable
    {
        void OnSuccess(Func<object> dependencyContentCallback);
    }
}
