/*
 * Hosted service that runs one background loop each for the hourly, daily and weekly intervals.
 * Each loop waits its period, asks the telemetry service to flush that interval's aggregates, and
 * repeats until StopAsync cancels the shared token. A cancelled wait triggers one final flush, so
 * the data still pending for that interval is sent. Aggregates stored under other intervals are
 * not flushed here.
 */
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace Lannetor.Component.Telemetry.Aggregation;

public class TelemetryAggregationTimerService : IHostedService
{
    #region private fields

    private readonly ITelemetryService telemetryService;
    private readonly ILogger<TelemetryAggregationTimerService> logger;

    /// <summary>
    /// Created in StartAsync and disposed in StopAsync; all three loops watch its token.
    /// </summary>
    private CancellationTokenSource? cts;

    // For each interval there is a separate task. This is an alternative scheduling system to e.g. Quartz
    private Task? dailyTelemetry;
    private Task? hourlyTelemetry;
    private Task? weeklyTelemetry;

    #endregion

    #region constructors

    public TelemetryAggregationTimerService(ITelemetryService telemetryService,
        ILogger<TelemetryAggregationTimerService> logger)
    {
        this.telemetryService = telemetryService;
        this.logger = logger;
    }

    #endregion

    #region public methods

    public Task StartAsync(CancellationToken cancellationToken)
    {
        cts = new CancellationTokenSource();
        var ct = cts.Token;
        // Periods count from start-up, so the first hourly flush comes one hour after StartAsync
        // rather than on the hour.
        hourlyTelemetry = RunTelemetryAggregationTimer(TimeSpan.FromHours(1), TelemetryAggregationInterval.Hourly, ct);
        dailyTelemetry = RunTelemetryAggregationTimer(TimeSpan.FromDays(1), TelemetryAggregationInterval.Daily, ct);
        weeklyTelemetry = RunTelemetryAggregationTimer(TimeSpan.FromDays(7), TelemetryAggregationInterval.Weekly, ct);
        return Task.CompletedTask;
    }

    public async Task StopAsync(CancellationToken cancellationToken)
    {
        if (cts != null)
        {
            await cts.CancelAsync();
            cts.Dispose();
        }

        // Null tasks become completed tasks, so StopAsync still finishes if StartAsync never ran.
        Task[] allTasks =
        [
            hourlyTelemetry ?? Task.CompletedTask,
            dailyTelemetry ?? Task.CompletedTask,
            weeklyTelemetry ?? Task.CompletedTask
        ];
        await Task.WhenAll(allTasks);
        hourlyTelemetry?.Dispose();
        dailyTelemetry?.Dispose();
        weeklyTelemetry?.Dispose();
        logger.LogInformation($"Aggregation service stopped");
    }

    #endregion

    #region private methods

    private Task RunTelemetryAggregationTimer(
        TimeSpan duration,
        TelemetryAggregationInterval interval,
        CancellationToken ct)
    {
        // Task.Run gets CancellationToken.None, so the loop always starts and its catch can still
        // do the final flush after cancellation.
        return Task.Run(async () =>
        {
            try
            {
                // If cancellation arrives while a flush is running, the loop ends at this check
                // without the extra flush.
                while (!ct.IsCancellationRequested)
                {
                    await Task.Delay(duration, ct);
                    await telemetryService.FlushAggregations(new List<TelemetryAggregationInterval>
                    {
                        interval
                    });
                }
            }
            catch (OperationCanceledException ex)
            {
                logger.LogError(ex, "Problem occured while flushing telemetry.");
                await telemetryService.FlushAggregations(new List<TelemetryAggregationInterval>
                {
                    interval
                });
            }
        }, CancellationToken.None);
    }
    #endregion
}
