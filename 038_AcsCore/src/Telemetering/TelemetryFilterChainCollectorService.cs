/*
 * Singleton collector that, while started, records filter-thread starts and exceptions into one
 * statistics object per filter-chain hash. Sending swaps out the whole dictionary, so each send
 * reports what accumulated since the previous one and resets the counts. Each chain becomes one
 * "FilterThreadCreated" entity plus one "FilterThreadStatistics" entity per exception group. Stop
 * switches collection off and then flushes under a newly generated session ID.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using Telvonex.MediaStreaming;
using CA.Core.Telemetering;
using CA.Core.Telemetering.Models;
using Telvonex.Core.DependencyInjection;
using AcsCore.Telemetering.Private;

namespace AcsCore.Telemetering
{
    [SingleInstance]
    internal class TelemetryFilterChainCollectorService : ITelemetryFilterChainCollectorService
    {
        /// <summary>
        /// Keyed by the filter-chain hash, so threads running identical chains share one statistics
        /// object. The field is replaced wholesale on every send.
        /// </summary>
        private ConcurrentDictionary<int, FilterChainStatistics> filterThreads;
        private bool isStarted;

        public TelemetryFilterChainCollectorService()
        {
            this.filterThreads = new ConcurrentDictionary<int, FilterChainStatistics>();
        }

        public void Start()
        {
            this.isStarted = true;
        }

        public void Stop()
        {
            // Collection is switched off before the flush, so reports arriving after this point
            // are ignored.
            this.isStarted = false;

            string sessionId = Guid.NewGuid().ToString();
            this.SendTelemetry(sessionId);
        }

        public void CollectFilterThreadException(IFilterThread filterThread, Exception e)
        {
            // Calls made before Start or after Stop are dropped. Cancellations, including any type
            // derived from OperationCanceledException, are not counted as problems.
            if (!this.isStarted || e is OperationCanceledException)
            {
                return;
            }

            FilterThreadInfo filterThreadInfo = filterThread.GetFilterThreadInfo();

            // GetFilterChainHash() gets a hash unique to the filter chain
            int filterChainHashCode = filterThreadInfo.GetFilterChainHash();

            // Add/update FilterChainInfo
            this.filterThreads.AddOrUpdate(filterChainHashCode,
                _ =>
                {
                    // Add new item
                    FilterChainStatistics chainStatistics = new FilterChainStatistics(filterThreadInfo);
                    // A chain first seen through an exception gets a new statistics entry holding
                    // this exception as its first group.
                    chainStatistics.AddException(e.Demystify());
                    return chainStatistics;
                },
                (_, stats) =>
                {
                    // Update existing item
                    stats.AddException(e.Demystify());
                    return stats;
                });
        }

        public void CollectFilterThreadStarted(IFilterThread filterThread)
        {
            if (!this.isStarted)
            {
                return;
            }

            FilterThreadInfo filterThreadInfo = filterThread.GetFilterThreadInfo();
            int filterChainHashCode = filterThreadInfo.GetFilterChainHash();

            // GetFilterChainHash() gets a hash unique to the filterchain
            // Add/update FilterChainInfo
            this.filterThreads.AddOrUpdate(filterChainHashCode,
                new FilterChainStatistics(filterThreadInfo),
                (key, stats) =>
                {
                    stats.AddStarted();
                    return stats;
                });
        }

        public void SendTelemetry(string sessionId)
        {
            // Takes the current dictionary and leaves an empty one in its place. If nothing was
            // collected since the last send, no telemetry call is made.
            ConcurrentDictionary<int, FilterChainStatistics> filterChainInfoDictionary = this.GetFilterChainStatistics();
            if (filterChainInfoDictionary.IsEmpty)
            {
                return;
            }

            var telemetryEntityList = new List<TelemetryEntity>();
            // For example, two chains where one has three exception groups yield 2 + 3 = 5
            // entities in a single send.
            foreach (FilterChainStatistics filterChainStatistics in filterChainInfoDictionary.Values)
            {
                var filterChainProperties = new Dictionary<TelemetryProperty, string>()
                {
                    { TelemetryProperty.FilterThreadHashCode, filterChainStatistics.FilterChainHashCode.ToString(CultureInfo.InvariantCulture) },
                    { TelemetryProperty.FilterThreadYuml, filterChainStatistics.FilterChainYuml },
                    { TelemetryProperty.TimesStarted, filterChainStatistics.TimesStarted.ToString(CultureInfo.InvariantCulture) },
                };

                telemetryEntityList.Add(new TelemetryEntity
                {
                    Category = TelemetryCategory.FilterEvents,
                    Label = "FilterThreadCreated",
                    Properties = filterChainProperties,
                });

                foreach (var filterChainException in filterChainStatistics.Exceptions)
                {
                    var filterThreadStatisticsProperties = new Dictionary<TelemetryProperty, string>()
                    {
                        { TelemetryProperty.FilterThreadHashCode, filterChainStatistics.FilterChainHashCode.ToString(CultureInfo.InvariantCulture) },
                        { TelemetryProperty.FilterThreadYuml, filterChainStatistics.FilterChainYuml },
                        { TelemetryProperty.FilterThreadExceptionType, filterChainException.Exception.GetType().FullName },
                        { TelemetryProperty.ProblemId, filterChainException.ProblemId.ToString(CultureInfo.InvariantCulture) },
                        { TelemetryProperty.StackTrace, filterChainException.GetStackTrace() },
                        { TelemetryProperty.ExceptionMessage, filterChainException.Exception.GetBaseException().Message },
                        { TelemetryProperty.FilterThreadOccurrences, filterChainException.Occurrences.ToString(CultureInfo.InvariantCulture) },
                    };

                    telemetryEntityList.Add(new TelemetryEntity
                    {
                        Category = TelemetryCategory.FilterEvents,
                        Label = "FilterThreadStatistics",
                        Properties = filterThreadStatisticsProperties
                    });
                }
            }

            // All entities of the flush go out in one call, marked critical and tagged with the
            // given session ID.
            Telemetry.SendEntities(telemetryEntityList, sentCritical: true, sessionId);
        }

        private ConcurrentDictionary<int, FilterChainStatistics> GetFilterChainStatistics()
        {
            // Returning the old instance lets the caller enumerate it while new reports go into
            // the fresh one.
            ConcurrentDictionary<int, FilterChainStatistics> filterChainStatisticsList = this.filterThreads;
            this.filterThreads = new ConcurrentDictionary<int, FilterChainStatistics>();
            return filterChainStatisticsList;
        }
    }
}
