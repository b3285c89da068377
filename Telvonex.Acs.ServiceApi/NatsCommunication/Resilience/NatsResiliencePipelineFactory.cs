using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using NATS.Client;
using Polly;
using Polly.Retry;
using Telvonex.Acs.ServiceApi.AsyncApi.Exceptions;
using Telvonex.Acs.ServiceApi.AsyncApi.RetrialHandling;

namespace Telvonex.Acs.ServiceApi.NatsCommunication.Resilience
{
    /// <summary>
    /// Retries NATS transport failures (timeouts, no responders, a lost connection); a reply the
    /// server sent is never retried.
    /// </summary>
    public class NatsResiliencePipelineFactory : IResiliencePipelineFactory
    {
        private readonly Action<RetryStrategyOptions, ILogger, string> configure;
        private readonly Func<ILogger, string, OnRetryArguments<object>, Task> onRetryHandler;

        public NatsResiliencePipelineFactory(
            Action<RetryStrategyOptions, ILogger, string> configure = null,
            Func<ILogger, string, OnRetryArguments<object>, Task> onRetryHandler = null)
        {
            this.configure = configure;
            this.onRetryHandler = onRetryHandler;
        }

        public ResiliencePipeline Create(ILogger logger, string subject)
        {
            var options = new RetryStrategyOptions
            {
                ShouldHandle = new PredicateBuilder().Handle<NATSException>().Handle<ConnectionException>(),
                BackoffType = DelayBackoffType.Exponential,
                Delay = TimeSpan.FromMilliseconds(200),
                MaxRetryAttempts = 3,
            };
            configure?.Invoke(options, logger, subject);
            if (onRetryHandler != null)
            {
                options.OnRetry = args => new ValueTask(onRetryHandler(logger, subject, args));
            }

            return new ResiliencePipelineBuilder().AddRetry(options).Build();
        }
    }
}
