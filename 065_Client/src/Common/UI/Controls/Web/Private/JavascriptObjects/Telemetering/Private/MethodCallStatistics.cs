/*
 * Keeps running statistics for one bridge method: successes with min, max and total response time,
 * failures, and a breakdown of failures by exception type with their own timings.
 * MethodCallStatistics wraps the mutable MethodCallStatisticsState in a Guard, changing it through
 * Write and reading it through Read. The constructor counts the first call through Update.
 * Cancellations count as successes. GetAsTelemetryProperty renders every value as a string and
 * adds the failure breakdown as JSON only when there is at least one failure.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using Newtonsoft.Json;
using CA.Core.Telemetering;

namespace Client.Common.UI.Controls.Web.Private.JavascriptObjects.Telemetering.Private
{
    internal sealed class MethodCallStatisticsState
    {
        /// <summary>
        /// -1 means no success has been recorded yet, and it stays -1 in telemetry when every call
        /// failed.
        /// </summary>
        public int MinResponseTimeOnSuccess { get; set; } = -1;
        public int MaxResponseTimeOnSuccess { get; set; } = -1;
        /// <summary>
        /// Declared as long so that summing many int timings cannot overflow.
        /// </summary>
        public long TotalResponseTimeOnSuccess { get; set; }
        public int NumberOfSuccess { get; set; }
        public int NumberOfFailures { get; set; }
        public string Method { get; set; }
        public string Namespace { get; set; }
        /// <summary>
        /// Keyed by the exception's full type name.
        /// </summary>
        public Dictionary<string, FailureReason> FailuresByReason { get; } = new ();
    }

    internal class FailureReason
    {
        public string ExceptionType { get; }

        public int Count { get; private set; }

        public int MinResponseTime { get; private set; }
        public int MaxResponseTime { get; private set; }
        public long TotalResponseTime { get; private set; }

        public FailureReason(string exceptionType, int responseTimeInMs)
        {
            this.ExceptionType = exceptionType ?? string.Empty;
            // A negative first time is stored as 0.
            var responseTime = responseTimeInMs >= 0 ? responseTimeInMs : 0;
            this.Count = 1;
            this.MinResponseTime = responseTime;
            this.MaxResponseTime = responseTime;
            this.TotalResponseTime = responseTime;
        }

        /// <summary>
        /// Example: created with 40, then called with 10 and 70, it ends with Count 3, Min 10, Max
        /// 70 and Total 120.
        /// </summary>
        public FailureReason UpdateResponseTime(int responseTime)
        {
            this.Count++;
            this.TotalResponseTime += responseTime >= 0 ? responseTime : 0;

            if (responseTime > this.MaxResponseTime)
            {
                this.MaxResponseTime = responseTime;
            }

            if (responseTime < this.MinResponseTime)
            {
                this.MinResponseTime = responseTime;
            }

            // Returns itself, so the caller can write the result back into the dictionary.
            return this;
        }
    }

    internal class MethodCallStatistics
    {
        private readonly Guard<MethodCallStatisticsState> state;

        public MethodCallStatistics(
            string nameSpace,
            string method,
            int responseTime,
            [CanBeNull] Exception exception)
        {
            this.state = new Guard<MethodCallStatisticsState>(new MethodCallStatisticsState
            {
                Namespace = nameSpace,
                Method = method,
            });
            // The first call goes through the same path as later ones, so it seeds the counts and
            // bounds.
            this.Update(responseTime, exception);
        }

        public MethodCallStatistics Update(int responseTimeInMs, [CanBeNull] Exception exception = null)
        {
            this.state.Write(s =>
            {
                // Both the per-reason entry and NumberOfFailures change inside the same Write.
                if (IsExceptionConsideredAFailure(exception))
                {
                    UpdateOnFailure(s, responseTimeInMs, exception);
                    s.NumberOfFailures++;
                }
                else
                {
                    UpdateResponseTimeOnSuccess(s, responseTimeInMs);
                    s.NumberOfSuccess++;
                }
            });
            return this;
        }

        public TelemetryProperties GetAsTelemetryProperty()
        {
            return this.state.Read(s =>
            {
                var result = new TelemetryProperties
                {
                    { TelemetryProperty.Namespace, s.Namespace },
                    { TelemetryProperty.Method, s.Method },
                    { TelemetryProperty.MinResponseTimeOnSuccess, $"{s.MinResponseTimeOnSuccess}" },
                    { TelemetryProperty.TotalResponseTimeOnSuccess, $"{s.TotalResponseTimeOnSuccess}" },
                    { TelemetryProperty.MaxResponseTimeOnSuccess, $"{s.MaxResponseTimeOnSuccess}" },
                    { TelemetryProperty.NumberOfSuccess, $"{s.NumberOfSuccess}" },
                    { TelemetryProperty.NumberOfFailures, $"{s.NumberOfFailures}" }
                };
                
                if (s.FailuresByReason.Count > 0)
                {
                    // Newtonsoft serialises each FailureReason's public properties, giving a JSON
                    // array of objects with ExceptionType, Count, MinResponseTime, MaxResponseTime
                    // and TotalResponseTime.
                    result.Add(TelemetryProperty.FailuresByReason, JsonConvert.SerializeObject(s.FailuresByReason.Values));
                }

                return result;
            });
        }

        public static bool IsExceptionConsideredAFailure(Exception exception)
        {
            if (exception == null)
            {
                return false;
            }

            // Example: TaskCanceledException derives from OperationCanceledException, so it is not
            // a failure. An AggregateException whose first inner exception is an IOException is a
            // failure. Only that first inner exception is checked.
            return exception is not AggregateException aggregateException
                ? exception is not OperationCanceledException
                : aggregateException.InnerException is not OperationCanceledException;
        }

        private static void UpdateResponseTimeOnSuccess(MethodCallStatisticsState state, int responseTimeInMs)
        {
            state.TotalResponseTimeOnSuccess += responseTimeInMs >= 0 ? responseTimeInMs : 0;
            // The -1 test lets the first success set both bounds. Example: 30, then 12, then 45
            // give Min 12, Max 45 and Total 87.
            if (responseTimeInMs > state.MaxResponseTimeOnSuccess || state.MaxResponseTimeOnSuccess == -1)
            {
                state.MaxResponseTimeOnSuccess = responseTimeInMs;
            }

            if (responseTimeInMs < state.MinResponseTimeOnSuccess || state.MinResponseTimeOnSuccess == -1)
            {
                state.MinResponseTimeOnSuccess = responseTimeInMs;
            }
        }

        private static void UpdateOnFailure(MethodCallStatisticsState state, int responseTimeInMs, Exception exception)
        {
            // ToString on a Type yields the namespace-qualified name, e.g.
            // System.TimeoutException, so same-named types from different namespaces stay apart.
            var exceptionType = exception.GetType().ToString();
            if (!state.FailuresByReason.TryGetValue(exceptionType, out FailureReason value))
            {
                state.FailuresByReason[exceptionType] = new FailureReason(exceptionType, responseTimeInMs);
            }
            else
            {
                state.FailuresByReason[exceptionType] = value.UpdateResponseTime(responseTimeInMs);
            }
        }
    }
}
