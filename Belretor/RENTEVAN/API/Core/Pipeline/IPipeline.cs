/*
 * Runs a built pipeline on one input; IPipelineBuilder.BuildPipeline returns it.
 */
namespace Belretor.RENTEVAN.API.Core.Pipeline {

    public interface IPipeline<T> {

        void Run(T arg);
    }
}
