/*
 * Keeps the device's event subscription running and sends daily telemetry. Each loop pass first
 * makes sure a subscription session exists, which means fetching a session id, caching the
 * external data source list and then starting every IEventService. It then either long-polls for
 * events or, if setup failed, waits with a backoff that grows with the retry count. After that,
 * telemetry is sent once per calendar day after 23:30. Exceptions are logged with the
 * configuration, queued as critical telemetry and sent, then followed by the same backoff wait.
 */
using Telvonex.Vehicle.Data.ComponentConfiguration.Model;
using Telvonex.Vehicle.Data.Common;
using Telvonex.Vehicle.Data.EventSubscription;
using Telvonex.Vehicle.Data.ExternalData;
using Telvonex.Vehicle.Data.Telemetry;
using Telvonex.Vehicle.Data.Telemetry.Model;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.Vehicle.Data.Service.BackgroundServices
{
    public class EventBackgroundService : BackgroundService
    {
        private readonly Configuration configuration;
        private readonly Microsoft.Extensions.Logging.ILogger logger;
        private readonly IEventSubscriptionService eventSubscriptionService;
        private readonly IExternalDataService externalDataService;
        private readonly IEnumerable<IEventService> services;
        private readonly ITelemetryService telemetryService;
        private readonly TelemetryData telemetryData;
        /// <summary>
        /// Counts consecutive failed setup attempts, capped at 30, and is reset to zero after a
        /// successful long poll; WaitOnDelayAsync uses it to choose the wait length.
        /// </summary>
        private ushort numberOfConnectionRetries;
        private readonly TimeSpan sendTime = new TimeSpan(23, 30, 00);

        public EventBackgroundService(Configuration configuration, Microsoft.Extensions.Logging.ILogger<EventBackgroundService> logger, IEventSubscriptionService eventSubscriptionService, IExternalDataService externalDataService, IEnumerable<IEventService> services, ITelemetryService telemetryService, TelemetryData telemetryData)
        {
            this.configuration = configuration;
            this.logger = logger;
            this.eventSubscriptionService = eventSubscriptionService;
            this.externalDataService = externalDataService;
            this.services = services;
            this.telemetryService = telemetryService;
            this.telemetryData = telemetryData;
        }

        protected override async Task ExecuteAsync(CancellationToken ct)
        {
            // Starting at yesterday's date lets the first day qualify. If the service starts after
            // 23:30, telemetry goes out on the first pass; if it starts earlier, telemetry goes
            // out on the first pass after 23:30.
            var lastTelemetrySendTime = DateTime.Now.AddDays(-1).Date;
            while (!ct.IsCancellationRequested)
            {
                try
                {
                    var subscriptionHasStarted = await EventSubscriptionHasStartedAsync(ct);

                    if (subscriptionHasStarted)
                    {
                        await eventSubscriptionService.GetLongPollingEventsAsync(ct);
                        numberOfConnectionRetries = 0;
                    }
                    else
                    {
                        // The cap keeps the counter in the longest backoff tier once it reaches
                        // 30.
                        if (numberOfConnectionRetries < 30)
                        {
                            numberOfConnectionRetries++;
                        }
                        
                        await WaitOnDelayAsync(ct);
                    }

                    // Telemetry should be attempted to be sent at this point in the loop since the device can be offline for the LongPolling.
                    if (DateTime.Now.Date != lastTelemetrySendTime)
                    {
                        // The time must be strictly later than 23:30. Once telemetry is sent,
                        // lastTelemetrySendTime equals today's date and the check is skipped until
                        // the date changes.
                        if (DateTime.Now.TimeOfDay > sendTime)
                        {
                            await telemetryService.SendTelemetryEventsAndExceptionsAsync(ct);
                            lastTelemetrySendTime = DateTime.Now.Date;
                        }
                    }
                }
                catch (OperationCanceledException)
                {
                    logger.LogInformation("Operation canceled in EventBackgroundService");
                }
                catch (Exception e)
                {
                    logger.LogInformation(configuration.ToString());
                    logger.LogError(e, "EventBackgroundService while loop failed.");
                    telemetryData.AddOrUpdateTelemetryErrors(StringConstants.CriticalExceptionTag + e.Message, e.StackTrace);
                    // Sending is wrapped so that a failure here is logged instead of escaping
                    // ExecuteAsync and ending the loop.
                    try
                    {
                        await telemetryService.SendTelemetryEventsAndExceptionsAsync(ct);
                    }
                    catch (Exception sendException) when (!(sendException is OperationCanceledException))
                    {
                        logger.LogError(sendException, "EventBackgroundService telemetry send failed.");
                    }
                    catch (OperationCanceledException)
                    {
                        logger.LogInformation("Operation canceled in EventBackgroundService");
                    }

                    try
                    {
                        // Waits using the current retry count, which this path does not change. A
                        // cancellation here is swallowed and the loop condition then ends the
                        // loop.
                        await WaitOnDelayAsync(ct);
                    }
                    catch (OperationCanceledException)
                    {
                        logger.LogInformation("Operation canceled in EventBackgroundService");
                    }
                }
            }
        }

        /// <summary>
        /// Returns true at once when a SessionId is already set. Otherwise it asks for a session id
        /// and requires both the returned flag and a non-empty SessionId, then a cached external
        /// data source list, before each IEventService is started with an empty event list. Any
        /// unmet step returns false.
        /// </summary>
        private async Task<bool> EventSubscriptionHasStartedAsync(CancellationToken ct)
        {
            if (configuration.SessionId != Guid.Empty)
            {
                return true;
            }

            bool sessionIdIsSet = await eventSubscriptionService.GetEventSubscriptionSessionIdAsync(ct);

            if (sessionIdIsSet && configuration.SessionId != Guid.Empty)
            {
                logger.LogInformation($"Configuration: {configuration}");

                var externalDataSourceIsSet = await externalDataService.GetAndCacheExternalDataSourceListAsync(ct);

                if (externalDataSourceIsSet)
                {
                    foreach (var service in services)
                    {
                        await service.StartEventSubscriptionAsync(new List<EventSubscription.Model.Event?>(), ct);
                    }

                    return true;
                }
            }

            return false;
        }

        private async Task WaitOnDelayAsync(CancellationToken ct)
        {
            // Counts 0–9 wait 30 seconds, 10–29 wait 600 seconds, and 30 waits 21600 seconds. For
            // example, after the tenth failed attempt the count is 10, so the wait becomes 600
            // seconds.
            var timeToWait = TimeSpan.FromSeconds(numberOfConnectionRetries > 9 && numberOfConnectionRetries < 30 ? 600 : numberOfConnectionRetries > 29 ? 21600 : 30);
            await Task.Delay(timeToWait, ct);
        }
    }
}
