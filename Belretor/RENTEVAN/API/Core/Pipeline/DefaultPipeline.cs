/*
 * Holds a composed pipeline delegate, and Run invokes it with the argument; the delegate already
 * chains every step.
 */
namespace Belretor.RENTEVAN.API.Core.Pipeline
{
    public class DefaultPipeline<T> : IPipeline<T> {
        private readonly PipelineDelegate<T> _pipelineDelegate;

        public DefaultPipeline(PipelineDelegate<T> pipelineDelegate) {
            _pipelineDelegate = pipelineDelegate;
        }

        public void Run(T arg) {
            _pipelineDelegate(arg);
        }
    }
}
