/*
 * Creates Polly async retry policies that handle only exceptions of type T and its subtypes,
 * letting other exceptions pass straight through. The two forever policies never stop retrying on
 * their own, one with exponential and one with constant waits. The linear one stops after
 * maxRetries, after which the last exception reaches the caller. Each sleep provider logs its wait
 * at debug level, and the shared retry callback logs the failure as a warning.
 */
using Microsoft.Extensions.Logging;
using Polly;
using Polly.Retry;

namespace CollectorService.Common.PollyPolicies;

internal class PolicyFactory : IPolicyFactory
{
    public AsyncRetryPolicy CreateExponentialDelayRetryForeverPolicy<T>(ILogger logger, TimeSpan maxWaitTime, string actionDescription) where T : Exception
    {
        return Policy.Handle<T>().WaitAndRetryForeverAsync(
            ExponentialBackoffSleepDurationProvider(logger, maxWaitTime, actionDescription),
            OnRetryLogExceptionAction(logger, actionDescription));
    }

    public AsyncRetryPolicy CreateConstantDelayRetryForeverPolicy<T>(ILogger logger, TimeSpan waitTime, string actionDescription) where T : Exception
    {
        return Policy.Handle<T>().WaitAndRetryForeverAsync(
            ConstantSleepDurationProvider(logger, waitTime, actionDescription),
            OnRetryLogExceptionAction(logger, actionDescription));
    }

    public AsyncRetryPolicy CreateLinearDelayRetryPolicy<T>(ILogger logger, TimeSpan waitTime, int maxRetries, string actionDescription) where T : Exception
    {
        return Policy.Handle<T>().WaitAndRetryAsync(maxRetries,
            LinearSleepDurationProvider(logger, waitTime, actionDescription),
            OnRetryLogExceptionAction(logger, actionDescription));
    }

    internal static Func<int, TimeSpan> ExponentialBackoffSleepDurationProvider(ILogger logger, TimeSpan maxWaitTime, string actionDescription) =>
        retryAttempt =>
        {
            // Polly numbers attempts from 1, so waits run 2, 4, 8 seconds and so on; with a 30
            // second maximum, attempt 5 would be 32 and is capped to 30.
            TimeSpan sleepDurationTimeSpan = TimeSpan.FromSeconds(Math.Min(Math.Pow(2, retryAttempt), maxWaitTime.TotalSeconds));
            logger.LogDebug("{Attempt}. Retry attempt will start after sleeping for {SleepDuration} seconds for action '{Action}'.", retryAttempt, sleepDurationTimeSpan.TotalSeconds, actionDescription);
            return sleepDurationTimeSpan;
        };

    internal static Func<int, TimeSpan> ConstantSleepDurationProvider(ILogger logger, TimeSpan waitTime, string actionDescription) =>
        retryAttempt =>
        {
            logger.LogDebug("{Attempt}. Retry attempt will start after sleeping for {SleepDuration} seconds for action '{Action}'.", retryAttempt, waitTime.TotalSeconds, actionDescription);
            return waitTime;
        };

    private Func<int, TimeSpan> LinearSleepDurationProvider(ILogger logger, TimeSpan waitTime, string actionDescription) => retryAttempt =>
    {
        // The wait grows by waitTime each attempt: with 5 seconds, attempt 3 sleeps 15 seconds.
        TimeSpan sleepDurationTimeSpan = retryAttempt * waitTime;
        logger.LogDebug("{Attempt}. Retry attempt will start after sleeping for {SleepDuration} seconds for action '{Action}'.", retryAttempt, sleepDurationTimeSpan.TotalSeconds, actionDescription);
        return sleepDurationTimeSpan;
    };

    /// <summary>
    /// Polly calls this for each handled failure that will be retried, passing the wait it is about
    /// to apply.
    /// </summary>
    private static Action<Exception, TimeSpan> OnRetryLogExceptionAction(ILogger logger, string actionDescription) =>
        (exception, sleepDurationTimeSpan) =>
        {
            logger.LogWarning(exception, "Failed action '{Action}' based on exception. Will retry action after {TotalSeconds} seconds.", actionDescription, sleepDurationTimeSpan.TotalSeconds);
        };
}
