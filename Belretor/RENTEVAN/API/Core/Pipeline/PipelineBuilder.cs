/*
 * Collects pipeline steps, each a function that wraps the next delegate, and composes them into
 * one delegate that ends in a default step. The default step is a no-op unless one is supplied.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belretor.RENTEVAN.Common.Validation;

namespace Belretor.RENTEVAN.API.Core.Pipeline {
    public class PipelineBuilder<TInput> : IPipelineBuilder<TInput> {
        private readonly PipelineDelegate<TInput> _defaultStep;
        private readonly IList<Func<PipelineDelegate<TInput>, PipelineDelegate<TInput>>> _steps = new List<Func<PipelineDelegate<TInput>, PipelineDelegate<TInput>>>();

        public PipelineBuilder() {
            _defaultStep = input => { };
        }

        public PipelineBuilder(PipelineDelegate<TInput> defaultStep) {
            Ensure.NotNull(defaultStep, nameof(defaultStep));
            _defaultStep = defaultStep;
        }

        public IPipelineBuilder<TInput> AddStep(Func<PipelineDelegate<TInput>, PipelineDelegate<TInput>> step) {
            _steps.Add(step);
            return this;
        }

        public PipelineDelegate<TInput> BuildDelegate() {
            var first = _defaultStep;
            // Steps are applied in reverse so the first one added ends up outermost. With A added
            // before B, B wraps the default step and A wraps that, so input runs A, then B, then
            // the default. LINQ Reverse leaves the stored list unchanged, so BuildDelegate can be
            // called more than once.
            foreach (var step in _steps.Reverse()) {
                first = step(first);
            }

            return first;
        }

        public IPipeline<TInput> BuildPipeline() {
            return new DefaultPipeline<TInput>(BuildDelegate());
        }
    }
}
