/*
 * Adapts an IPackageHandler to the builder's step form: each step wraps the next delegate, and the
 * handler gets a callback that continues the chain.
 */
using Belretor.RENTEVAN.API.Core.Pipeline;
using Belretor.RENTEVAN.Common.Validation;
using Belretor.RENTEVAN.Protocol.Core.Protocol;

namespace Belretor.RENTEVAN.API.Core.PackageHandling {
    public static class PipelineBuilderExtensions {
        public static IPipelineBuilder<MessagePackage> Add(this IPipelineBuilder<MessagePackage> builder, IPackageHandler handler) {
            Ensure.NotNull(handler, nameof(handler));
            return builder.AddStep(next => input => handler.HandlePackage(input, i => next(i)));
        }
    }
}
