using Microsoft.Extensions.Logging;
using Polly;
using Polly.Retry;

namespace NatsAdmin.Common.RetryHandling;

/// <summary>
/// Retry-forever pipelines; every retry is logged as a warning with the action's description.
/// </summary>
internal class ResiliencePipelineFactory : IResiliencePipelineFactory
{
    public ResiliencePipeline CreateExponentialDelayRetryForeverPipeLine<T>(ILogger logger, TimeSpan maxWaitTime, string actionDescription) where T : Exception
    {
        return CreatePipeline<T>(logger, actionDescription, DelayBackoffType.Exponential, TimeSpan.FromSeconds(1), maxWaitTime, useJitter: true);
    }

    public ResiliencePipeline CreateConstantDelayRetryForeverPipeline<T>(ILogger logger, TimeSpan waitTime, string actionDescription) where T : Exception
    {
        return CreatePipeline<T>(logger, actionDescription, DelayBackoffType.Constant, waitTime, waitTime, useJitter: false);
    }

    private static ResiliencePipeline CreatePipeline<T>(ILogger logger, string actionDescription, DelayBackoffType backoffType, TimeSpan delay, TimeSpan maxDelay, bool useJitter) where T : Exception
    {
        return new ResiliencePipelineBuilder()
            .AddRetry(new RetryStrategyOptions
            {
                ShouldHandle = new PredicateBuilder().Handle<T>(e => e is not OperationCanceledException),
                MaxRetryAttempts = int.MaxValue,
                BackoffType = backoffType,
                Delay = delay,
                MaxDelay = maxDelay,
                UseJitter = useJitter,
                OnRetry = args =>
                {
                    logger.LogWarning(args.Outcome.Exception, "Retrying {ActionDescription} (attempt {Attempt}) in {Delay}.", actionDescription, args.AttemptNumber + 1, args.RetryDelay);
                    return default;
                }
            })
            .Build();
    }
}
