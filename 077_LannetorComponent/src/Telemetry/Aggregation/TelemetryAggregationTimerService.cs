/*
 * Hosted service that runs three independent background loops for the hourly, daily and weekly
 * aggregations. Each loop waits its full period and then asks the telemetry service to flush
 * aggregations of that interval. StartAsync creates one cancellation source shared by all loops.
 * StopAsync cancels it, waits for every loop to finish and then disposes the tasks.
 */
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace Lannetor.Component.Telemetry.Aggregation;

public class TelemetryAggregationTimerService : IHostedService
{
    private ILogger<TelemetryAggregationTimerService> logger;
    private ITelemetryService telemetryService;
    /// <summary>
    /// Shared by all three loops; it is created in StartAsync and cancelled and disposed in
    /// StopAsync.
    /// </summary>
    private CancellationTokenSource cts;
    private Task dailyTelemetry;
    private Task hourlyTelemetry;
    private Task weeklyTelemetry;

    public TelemetryAggregationTimerService(ILogger<TelemetryAggregationTimerService> logger,
                                            ITelemetryService telemetryService)
    {
        this.logger = logger;
        this.telemetryService = telemetryService;
    }

    public Task StartAsync(CancellationToken cancellationToken)
    {
        if (!telemetryService.IsTelemetryEnabled())
        {
            logger.LogInformation("Telemetry aggregation not started. Telemetry is not enabled.");
        }
        cts = new CancellationTokenSource();
        var token = cts.Token;

        hourlyTelemetry = RunTelemetryAggregationTimer(TimeSpan.FromHours(1), TelemetryAggregationInterval.Hourly, token);
        dailyTelemetry = RunTelemetryAggregationTimer(TimeSpan.FromDays(1), TelemetryAggregationInterval.Daily, token);
        weeklyTelemetry = RunTelemetryAggregationTimer(TimeSpan.FromDays(7), TelemetryAggregationInterval.Weekly, token);

        logger.LogInformation("Aggregation service started");

        return Task.CompletedTask;
    }

    public async Task StopAsync(CancellationToken cancellationToken)
    {
        if (cts != null)
        {
            await cts.CancelAsync();
            cts.Dispose();
        }

        // The null-coalescing lets StopAsync complete even if StartAsync never ran.
        await Task.WhenAll(hourlyTelemetry ?? Task.CompletedTask,
                           dailyTelemetry ?? Task.CompletedTask,
                           weeklyTelemetry ?? Task.CompletedTask);
        hourlyTelemetry?.Dispose();
        dailyTelemetry?.Dispose();
        weeklyTelemetry?.Dispose();

        logger.LogInformation("Aggregation service stopped");
    }

    private Task RunTelemetryAggregationTimer(TimeSpan duration, TelemetryAggregationInterval interval, CancellationToken ct)
    {
        return Task.Run(async () =>
        {
            try
            {
                while (!ct.IsCancellationRequested)
                {
                    // The first flush happens only after one full period, e.g. one hour after
                    // start for the hourly loop. Cancellation makes Delay throw, which ends the
                    // loop.
                    await Task.Delay(duration, ct);
                    await telemetryService.FlushAggregations([interval]);
                }
            }
            catch (OperationCanceledException ex)
            {
                logger.LogError(ex, "Problem occured while flushing telemetry.");
                // On cancellation the loop flushes its interval once more, so aggregations
                // gathered since the last period are sent at shutdown.
                await telemetryService.FlushAggregations([interval]);
            }
        });
    }
}
