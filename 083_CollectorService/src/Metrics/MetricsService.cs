/*
 * Starts the metric scraper together with a background loop that runs once every 24 hours. Each
 * run reads the snapshots stored since the last send, aggregates them and hands a successful
 * aggregate to telemetry. It then removes snapshots older than the end of that window. StartAsync
 * and StopAsync each act only when their own guard reports the first call. Stopping awaits the
 * task that starting creates. lastTelemetrySentTimeStampUtc is shared by StartAsync and the loop
 * and marks where the next window begins.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using CollectorService.Common;
using CollectorService.Telemetry;
using CollectorService.Telemetry.Model;

namespace CollectorService.Metrics;

using Microsoft.Extensions.Logging;

internal class MetricsService : IMetricsService
{
    /// <summary>
    /// Serves both as the delay between sends and as the length of each window, since every window
    /// runs from the previous send to the current time.
    /// </summary>
    private readonly TimeSpan sentTelemetryInterval = TimeSpan.FromHours(24);

    private readonly ILogger<MetricScraperService> logger;
    private readonly IMetricsAggregatorService metricsAggregatorService;
    private readonly IMetricsDataRepository metricsDataRepository;
    private readonly IMetricScraperService scraperService;
    private readonly ITelemetryService telemetryService;
    private readonly FirstCheckGuard singleStartGuard = new FirstCheckGuard();
    private readonly FirstCheckGuard singleStopGuard = new FirstCheckGuard();
    private DateTime lastTelemetrySentTimeStampUtc;
    private CancellationTokenSource? periodicMetricsCancellationSource;
    private Task? periodicMetricsTask;

    public MetricsService(ILogger<MetricScraperService> logger
        , IMetricScraperService scraperService
        , IMetricsAggregatorService metricsAggregatorService
        , IMetricsDataRepository metricsDataRepository
        , ITelemetryService telemetryService)
    {
        this.logger = logger;
        this.scraperService = scraperService;
        this.metricsAggregatorService = metricsAggregatorService;
        this.metricsDataRepository = metricsDataRepository;
        this.telemetryService = telemetryService;
    }

    public Task StartAsync()
    {
        if (!singleStartGuard.IsFirst)
        {
            logger.LogInformation("The service is already running.");
            return Task.CompletedTask;
        }

        logger.LogInformation("Starting service...");

        periodicMetricsCancellationSource = new CancellationTokenSource();
        // The first window begins at start time, so the first send covers the first 24 hours of
        // scraping.
        lastTelemetrySentTimeStampUtc = DateTime.UtcNow;

        scraperService.StartAsync();
        // The loop is not awaited here. Its task is stored so that StopAsync can wait for it to
        // exit.
        periodicMetricsTask = StartSendingPeriodicMetricsAsync(periodicMetricsCancellationSource.Token);

        logger.LogInformation("Service started.");
        return Task.CompletedTask;
    }

    public async Task StopAsync()
    {
        if (!singleStopGuard.IsFirst)
        {
            logger.LogInformation("The service is already stopped.");
            return;
        }

        logger.LogInformation("Stopping service...");

        // The scraper stops before the loop is cancelled. Cancelling ends the pending Task.Delay,
        // and awaiting the task waits for the loop to return.
        await scraperService.StopAsync();

        periodicMetricsCancellationSource?.Cancel();
        await periodicMetricsTask!;

        logger.LogInformation("Service stopped.");
    }

    /// <summary>
    /// Every sentTelemetryInterval aggregate the collected metrics data and send it to the <see cref="ITelemetryService"/>.
    /// Then remove all the metrics data that was sent before.
    /// </summary>
    /// <param name="ct">A token to cancel this operation.</param>
    private async Task StartSendingPeriodicMetricsAsync(CancellationToken ct)
    {
        while (!ct.IsCancellationRequested)
        {
            try
            {
                // Cancellation makes Task.Delay throw OperationCanceledException. The catch below
                // absorbs it, and the while condition then ends the loop.
                await Task.Delay(sentTelemetryInterval, ct);

                // Example: a service started at 08:00 first queries 08:00 to 08:00 of the next
                // day, and each later pass starts where the last one ended.
                DateTime startDateTimeUtc = lastTelemetrySentTimeStampUtc;
                DateTime endDateTimeUtc = DateTime.UtcNow;
                var snapshotsToSend = metricsDataRepository.GetSnapshots(startDateTimeUtc, endDateTimeUtc);

                var result = await metricsAggregatorService.CreateAggregateResultAsync(snapshotsToSend);
                // The window is marked sent and its snapshots removed below whether or not
                // aggregation succeeded, so a failed aggregate is not retried.
                if (!result.IsSuccess)
                {
                    logger.LogWarning("Failed to create metrics aggregate, reason {Reason}", result.ErrorMessage);
                }
                else
                {
                    logger.LogDebug("Adding aggregated metrics data to telemetry");
                    await telemetryService.AddCollectorMetricsDataAsync(result, ct);
                }

                // Update the last update time after sending the metrics
                lastTelemetrySentTimeStampUtc = endDateTimeUtc;

                // Delete observations that where already sent
                metricsDataRepository.RemoveSnapshotsOlderThan(lastTelemetrySentTimeStampUtc);
            }
            catch (OperationCanceledException)
            {
                logger.LogDebug("Cancelled periodically sending metrics to Telemetry.");
            }
            catch (Exception e)
            {
                // Any other exception skips the update of lastTelemetrySentTimeStampUtc, so the
                // next window still starts at the old time and spans both periods.
                logger.LogWarning("An error occurred while sending periodic metrics telemetry {Error}", e.Message);
            }
        }
    }
}
