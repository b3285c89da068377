using System;
using Microsoft.Extensions.Logging;
using Polly;

namespace NatsAdmin.Common.RetryHandling;

/// <summary>
/// Obtain pipelines where retry continues indefinitely until a non-exception result is returned.
/// </summary>
internal interface IResiliencePipelineFactory
{
    /// <summary>
    /// Obtain a pipeline for handling retrying with exponential delay (jitter applied).
    /// </summary>
    /// <typeparam name="T">The exception type to retry.</typeparam>
    ResiliencePipeline CreateExponentialDelayRetryForeverPipeLine<T>(ILogger logger, TimeSpan maxWaitTime, string actionDescription) where T : Exception;

    /// <summary>
    /// Obtain a pipeline for handling retrying a task with a constant delay (no jitter).
    /// </summary>
    /// <typeparam name="T">The exception type to retry.</typeparam>
    ResiliencePipeline CreateConstantDelayRetryForeverPipeline<T>(ILogger logger, TimeSpan waitTime, string actionDescription) where T : Exception;
}
