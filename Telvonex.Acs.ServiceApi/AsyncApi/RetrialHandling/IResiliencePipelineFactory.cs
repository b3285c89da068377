using Microsoft.Extensions.Logging;
using Polly;

namespace Telvonex.Acs.ServiceApi.AsyncApi.RetrialHandling
{
    /// <summary>
    /// Builds the retry pipeline a client runs each request and publish through.
    /// </summary>
    public interface IResiliencePipelineFactory
    {
        ResiliencePipeline Create(ILogger logger, string subject);
    }
}
