using Polly.Retry;
using Polly.Wrap;

namespace CollectorService.Common.PollyPolicies;

using Microsoft.Extensions.Logging;

/// <summary>Factory used to setup Polly policies.</summary>
internal interface IPolicyFactory
{
    /// <summary>Creates retry policy that will keep working until is done.
    ///     RetryForever policy means retrying over and over with an exponentially increasing amount of time between retries.
    /// </summary>
    /// <typeparam name="T">The exception type.</typeparam>
    /// <param name="logger">The logger used for logging any error.</param>
    /// <param name="maxWaitTime">The max amount of wait time allowed between retries.</param>
    /// <param name="actionDescription">Description of action being executed.</param>
    /// <returns>An AsyncRetryPolicy.</returns>
    AsyncRetryPolicy CreateExponentialDelayRetryForeverPolicy<T>(ILogger logger, TimeSpan maxWaitTime, string actionDescription)
        where T : Exception;

    /// <summary>Creates retry policy that will keep working until is done.
    ///     RetryForever policy means retrying over and over with an exponentially increasing amount of time between retries.
    /// </summary>
    /// <typeparam name="T">The exception type.</typeparam>
    /// <param name="logger">The logger used for logging any error.</param>
    /// <param name="waitTime">The constant wait time between retries.</param>
    /// <param name="actionDescription">Description of action being executed.</param>
    /// <returns>An AsyncRetryPolicy.</returns>
    AsyncRetryPolicy CreateConstantDelayRetryForeverPolicy<T>(ILogger logger, TimeSpan waitTime, string actionDescription)
        where T : Exception;

    /// <summary>Creates retry policy that will keep working with increasing waiting times.
    /// </summary>
    /// <typeparam name="T">The exception type.</typeparam>
    /// <param name="logger">The logger used for logging any error.</param>
    /// <param name="waitTime">The constant wait time between retries.</param>
    /// <param name="maxRetries">The max allowed amount of retries before the PolicyBuilder gives up.</param>
    /// <param name="actionDescription">Description of action being executed.</param>
    /// <returns>An AsyncRetryPolicy.</returns>
    AsyncRetryPolicy CreateLinearDelayRetryPolicy<T>(ILogger logger, TimeSpan waitTime, int maxRetries, string actionDescription)
        where T : Exception;
}
