namespace Belretor.RENTEVAN.API.Core.Pipeline
{
    /// <summary>
    /// Делегат пайплайна
    /// </summary>
	public delegate void PipelineDelegate<in TInput>(TInput input);
}
