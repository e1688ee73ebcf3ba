using System;

namespace Belretor.RENTEVAN.API.Core.Pipeline {

    /// <summary>
    /// Построитель пайплайнов построенных по принципу Луковицы
    /// </summary>
    /// <typeparam name="TInput">Тип входных данных</typeparam>
    public interface IPipelineBuilder<TInput> {

        /// <summary>
        /// Each step wraps the next delegate, so the first step added runs outermost and decides
        /// whether inner steps run at all.
        /// </summary>
        IPipelineBuilder<TInput> AddStep(Func<PipelineDelegate<TInput>, PipelineDelegate<TInput>> step);

        PipelineDelegate<TInput> BuildDelegate();

        IPipeline<TInput> BuildPipeline();
    }
}
