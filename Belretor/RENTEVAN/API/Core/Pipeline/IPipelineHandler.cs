/*
 * Pipeline step that receives the input and the next PipelineDelegate to call.
 */
namespace Belretor.RENTEVAN.API.Core.Pipeline {

    public interface IPipelineHandler<TInput> {

        void Handle(TInput context, PipelineDelegate<TInput> next);
    }
}
