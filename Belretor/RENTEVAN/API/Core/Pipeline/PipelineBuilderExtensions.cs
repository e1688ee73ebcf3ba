/*
 * Adapts two step shapes to the builder's wrap-the-next form: a plain action that receives the
 * input and the next delegate, and an IPipelineHandler whose Handle gets the same pair. Either one
 * can stop the chain by not calling next.
 */
using System;
using Belretor.RENTEVAN.Common.Validation;

namespace Belretor.RENTEVAN.API.Core.Pipeline {
    public static class PipelineBuilderExtensions {
        public static IPipelineBuilder<TInput> Add<TInput>(this IPipelineBuilder<TInput> builder, Action<TInput, PipelineDelegate<TInput>> step) {
            return builder.AddStep(next => input => step(input, next));
        }

        public static IPipelineBuilder<TInput> Add<TInput>(this IPipelineBuilder<TInput> builder, IPipelineHandler<TInput> handler) {
            Ensure.NotNull(handler, nameof(handler));
            return builder.AddStep(next => input => handler.Handle(input, next));
        }
    }
}
