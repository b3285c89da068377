/*
 * Hosted service that samples this process's CPU percentage and working-set size in MB about once
 * per second, and once a day sends min, max, average and count per metric to telemetry before
 * clearing the samples. StartAsync creates a linked token source and launches two supervisor loops
 * without awaiting them. Each loop restarts its worker task after a failure, waiting an increasing
 * backoff first. StopAsync cancels the linked source, then waits on CleanupCompleted. The flush
 * loop sets it to true after a final flush on shutdown, or to false when it exits any other way.
 * Only in the false case does StopAsync await the worker tasks. The aggregation worker writes the
 * shared sample bags, and the flush path reads and clears them.
 */
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using Lannetor.Component.Telemetry;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace Lannetor.Component.Core;

public class ResourceMetrics : IResourceMetrics, IHostedService {
    private readonly ITelemetryService telemetryService;
    private readonly ILogger<IResourceMetrics> logger;
    private readonly TimeSpan intervalAggregate;
    private readonly TimeSpan intervalFlush;
    /// <summary>
    /// Keyed "cpu" and "ram". Aggregation appends to these bags, and a flush reads both and then
    /// clears the whole dictionary.
    /// </summary>
    private readonly ConcurrentDictionary<string, ConcurrentBag<double>> resourceMetrics;
    /// <summary>
    /// Linked to the host's token, so either host shutdown or StopAsync cancelling it ends both
    /// supervisor loops.
    /// </summary>
    private CancellationTokenSource? ctsLinked;
    /// <summary>
    /// Per-attempt sources, recreated on every loop iteration and linked to ctsLinked. Cancelling
    /// one stops only the current worker attempt.
    /// </summary>
    private CancellationTokenSource? ctsTimerTaskAggregate;
    private CancellationTokenSource? ctsTimerTaskFlush;
    private bool isRunning;
    /// <summary>
    /// Retry counters. The backoff methods increment them, and they go back to 0 after each
    /// successful sample pair or flush, and on stop.
    /// </summary>
    private int retriesAggregation;
    private int retriesFlush;
    private Task? timerTaskAggregate;
    private Task? timerTaskFlush;

    public ResourceMetrics(ITelemetryService telemetryService, ILogger<IResourceMetrics> logger) {
        this.telemetryService = telemetryService;
        this.logger = logger;

        // CPU sampling window. The aggregation worker has no other delay, so this also sets how
        // often samples are taken.
        intervalAggregate = TimeSpan.FromSeconds(1);
        intervalFlush = TimeSpan.FromDays(1);
        resourceMetrics = new ConcurrentDictionary<string, ConcurrentBag<double>>();
        // Created once per instance. Callers use TrySetResult, so only the first result set ever
        // counts.
        CleanupCompleted = new TaskCompletionSource<bool>();
    }

    public TaskCompletionSource<bool> CleanupCompleted { get; }

    public async Task StartAsync(CancellationToken stoppingToken) {
        try {
            // Guards against starting a second pair of loops.
            if (isRunning) {
                logger.LogDebug("Resource usage metrics is already started.");
                return;
            }

            logger.LogInformation("Starting resource usage metrics.");
            ctsLinked = CancellationTokenSource.CreateLinkedTokenSource(stoppingToken);
            StartLongRunningTimerTaskFlush(ctsLinked.Token);
            StartLongRunningTimerTaskAggregate(ctsLinked.Token);
            // Set only after both loops have been launched. A throw before this point is handled
            // by the catch, which leaves the flag false.
            isRunning = true;

            await Task.CompletedTask;
        } catch (Exception ex) {
            isRunning = false;
            logger.LogError(ex, "Failed to start resource metrics, try to flush and clear resource usage metrics.");
            telemetryService.SendException(TelemetryCategory.ResourceUsage, ex);
        }
    }

    public async Task StopAsync(CancellationToken cancellationToken) {
        try {
            if (!isRunning) {
                logger.LogDebug("Tried to stop resource usage metrics, but it was not started.");
                return;
            }

            logger.LogDebug("Stop and flush resource usage metrics.");

            if (ctsLinked != null) {
                // Cancelling sends the flush loop into its stop path, which does the final flush
                // and sets CleanupCompleted to true.
                await ctsLinked.CancelAsync();
            }

            // WaitAsync throws OperationCanceledException if the host's stop token fires first.
            // That case is logged by the handler below, skipping the final wait.
            var clearCompleted = await CleanupCompleted.Task.WaitAsync(cancellationToken);
            // True means the final flush has run. False means the flush loop ended some other way,
            // so the worker tasks are awaited instead.
            if (clearCompleted) {
                return;
            }

            // A worker that never started counts as already completed.
            Task[] tasks = [timerTaskAggregate ?? Task.CompletedTask, timerTaskFlush ?? Task.CompletedTask];
            await Task.WhenAll(tasks);
        } catch (OperationCanceledException oce) {
            // Reached when the host's stop timeout cancels the wait before cleanup has been
            // reported.
            logger.LogDebug(oce, "A task was cancelled and cleanup failed to flush.");
        } catch (Exception ex) {
            logger.LogError(ex, "Stopping resource usage metrics failed.");
        } finally {
            logger.LogDebug("Resource usage metrics is stopped.");
            isRunning = false;
        }
    }

    /// <summary>
    /// Supervisor for the daily flush worker. Catches are tried in order. Host or stop cancellation
    /// flushes what has built up, reports success through CleanupCompleted and ends the loop.
    /// Cancellation of only the attempt token is reported to telemetry and also ends the loop. Any
    /// other error cancels the attempt, waits the backoff and starts a new attempt.
    /// </summary>
    private async Task StartLongRunningTimerTaskFlush(CancellationToken stoppingToken) {
        while (!stoppingToken.IsCancellationRequested) {
            try {
                ctsTimerTaskFlush = CancellationTokenSource.CreateLinkedTokenSource(stoppingToken);
                timerTaskFlush = TimerTaskFlushAndClear(ctsTimerTaskFlush.Token);
                // Attaches a continuation that runs only if the worker faults. Its task is
                // discarded, and the fault still reaches this loop through the await below.
                _ = CatchAndThrowFromTask(timerTaskFlush);
                await timerTaskFlush;
            } catch (OperationCanceledException) when (stoppingToken.IsCancellationRequested) {
                logger.LogInformation("Resource usage metrics FlushAndClear is requested to stop. Flush and clear data.");
                // Sends the samples gathered since the last daily flush, so they are not lost on
                // shutdown.
                FlushAndClear();
                CleanupCompleted.TrySetResult(true);
                retriesFlush = 0;
                isRunning = false;
                break;
            } catch (OperationCanceledException oce) when (ctsTimerTaskFlush is { IsCancellationRequested: true }) {
                logger.LogError(oce, "Resource usage metrics FlushAndClear task was cancelled due to an exception occured.");
                telemetryService.SendException(TelemetryCategory.ResourceUsage, oce);
                break;
            } catch (Exception ex) {
                try {
                    if (ctsTimerTaskFlush != null) {
                        await ctsTimerTaskFlush.CancelAsync();
                    }

                    // The counter is incremented before it is logged, so the first failure logs
                    // attempt 1 and waits 1 minute.
                    var retryInterval = GetBackoffTimeFlush();
                    logger.LogError(ex, "FlushAndClear task for resource metrics failed, retry attempt {Retries} - waiting {TotalMinutes} minute/s then retry.", retriesFlush, retryInterval.TotalMinutes);
                    // Cancellation during this wait jumps to the inner catch and leaves the loop
                    // without a final flush.
                    await Task.Delay(retryInterval, stoppingToken);
                } catch (OperationCanceledException) {
                    logger.LogDebug("Resource metric usage FlushAndClear execution was cancelled in retry state.");
                    break;
                }
            }
        }

        // After the stop path this has no effect, because the result is already true. On any other
        // exit it tells StopAsync that no final flush happened.
        CleanupCompleted.TrySetResult(false);
    }

    /// <summary>
    /// Supervisor for the sampling worker, with the same catch order as the flush supervisor but no
    /// final flush. The worker only returns normally once its token is cancelled, hence the break
    /// after the await. A cancelled retry wait does not break here, but it can only come from
    /// stoppingToken, so the loop condition then ends the loop.
    /// </summary>
    private async Task StartLongRunningTimerTaskAggregate(CancellationToken stoppingToken) {
        while (!stoppingToken.IsCancellationRequested) {
            try {
                ctsTimerTaskAggregate = CancellationTokenSource.CreateLinkedTokenSource(stoppingToken);
                timerTaskAggregate = TimerTaskAggregateResources(ctsTimerTaskAggregate.Token);
                _ = CatchAndThrowFromTask(timerTaskAggregate);
                await timerTaskAggregate;
                break;
            } catch (OperationCanceledException) when (stoppingToken.IsCancellationRequested) {
                logger.LogInformation("Resource usage metrics aggregation task is requested to stop. Stopped aggregating data.");
                retriesAggregation = 0;
                break;
            } catch (OperationCanceledException oce) when (ctsTimerTaskAggregate is { IsCancellationRequested: true }) {
                logger.LogError(oce, "Resource usage metrics FlushAndClear task was cancelled due to an exception occured.");
                telemetryService.SendException(TelemetryCategory.ResourceUsage, oce);
                break;
            } catch (Exception ex) {
                try {
                    if (ctsTimerTaskAggregate != null) {
                        await ctsTimerTaskAggregate.CancelAsync();
                    }

                    var retryInterval = GetBackoffTimeAggregate();
                    logger.LogError(ex, "Aggregation task for resource metrics failed, retry attempt {Retries} - waiting {TotalSeconds} second/s then retry.", retriesAggregation, retryInterval.TotalSeconds);
                    await Task.Delay(retryInterval, stoppingToken);
                } catch (OperationCanceledException) {
                    logger.LogDebug("Resource metric usage Aggregation execution was cancelled in retry state.");
                }
            }
        }
    }

    /// <summary>
    /// With OnlyOnFaulted, the continuation is cancelled when the task does not fault, so this
    /// method's own task then ends cancelled. If the task does fault, the continuation rethrows its
    /// AggregateException.
    /// </summary>
    private static async Task CatchAndThrowFromTask(Task task) {
        await task.ContinueWith(t => {
            if (t.IsFaulted) {
                throw t.Exception!;
            }
        }, TaskContinuationOptions.OnlyOnFaulted);
    }

    /// <summary>
    /// Each pass takes about intervalAggregate because of the CPU window. A cancellation during
    /// that delay surfaces as an exception, not through the loop test.
    /// </summary>
    private async Task TimerTaskAggregateResources(CancellationToken ct) {
        while (!ct.IsCancellationRequested) {
            AggregateResourceUsage("cpu", await GetCpuUsage(ct));
            AggregateResourceUsage("ram", GetMemoryUsage());
            retriesAggregation = 0;
        }
    }

    private async Task TimerTaskFlushAndClear(CancellationToken ct) {
        while (!ct.IsCancellationRequested) {
            // Cancellation during this day-long wait throws, so the shutdown flush is left to the
            // supervisor.
            await Task.Delay(intervalFlush, ct);
            FlushAndClear();
            retriesFlush = 0;
        }
    }

    /// <summary>
    /// Returns early without clearing anything if the dictionary is empty or either key is missing.
    /// In that case existing samples wait for a later flush. Values are formatted with two decimals
    /// in invariant culture, for example 12.3456 becomes "12.35".
    /// </summary>
    private void FlushAndClear() {
        if (resourceMetrics.IsEmpty) {
            logger.LogWarning("Resource metrics has nothing to flush, dictionary empty.");
            return;
        }

        if (!resourceMetrics.TryGetValue("cpu", out var cpuAggregation)) {
            logger.LogWarning("Resource metrics missing key for CPU.");
            return;
        }

        if (!resourceMetrics.TryGetValue("ram", out var ramAggregation)) {
            logger.LogWarning("Resource metrics missing key for RAM.");
            return;
        }

        telemetryService.SendTelemetry(TelemetryCategory.ResourceUsage, "Resource metrics", new Dictionary<string, string> {
            { "cpuMax", cpuAggregation.Max().ToString("F2", CultureInfo.InvariantCulture) },
            { "cpuMin", cpuAggregation.Min().ToString("F2", CultureInfo.InvariantCulture) },
            { "cpuAverage", cpuAggregation.Average().ToString("F2", CultureInfo.InvariantCulture) },
            { "cpuEntries", cpuAggregation.Count.ToString(CultureInfo.InvariantCulture) },
            { "ramMax", ramAggregation.Max().ToString("F2", CultureInfo.InvariantCulture) },
            { "ramMin", ramAggregation.Min().ToString("F2", CultureInfo.InvariantCulture) },
            { "ramAverage", ramAggregation.Average().ToString("F2", CultureInfo.InvariantCulture) },
            { "ramEntries", ramAggregation.Count.ToString(CultureInfo.InvariantCulture) }
        });

        resourceMetrics.Clear();
    }

    /// <summary>
    /// Measures CPU time used across a timed window, divided by wall time multiplied by core count.
    /// For example, 500 ms of CPU over 1000 ms on 4 cores gives 500 / (1000 * 4) * 100 = 12.5
    /// percent of the whole machine.
    /// </summary>
    private async Task<double> GetCpuUsage(CancellationToken ct) {
        var process = Process.GetCurrentProcess();
        var stopWatch = Stopwatch.StartNew();
        var startTime = process.TotalProcessorTime;
        await Task.Delay(intervalAggregate, ct);
        // Refresh drops the cached process data, so the second TotalProcessorTime reading is
        // current.
        process.Refresh();
        var endTime = process.TotalProcessorTime;
        stopWatch.Stop();
        var cpuUsedMs = (endTime - startTime).TotalMilliseconds;
        // Uses the measured elapsed time rather than intervalAggregate, because the delay can run
        // longer than requested.
        var totalMsPassed = stopWatch.Elapsed.TotalMilliseconds;
        var cpuUsageTotal = cpuUsedMs / (totalMsPassed * Environment.ProcessorCount) * 100;

        return cpuUsageTotal;
    }

    private static double GetMemoryUsage() {
        var process = Process.GetCurrentProcess();
        var workingSet = process.WorkingSet64;
        // Bytes to MB, for example 268435456 bytes becomes 256.0.
        var workingSetMb = workingSet / 1024.0 / 1024.0;

        return workingSetMb;
    }

    private void AggregateResourceUsage(string key, double value) {
        // GetOrAdd creates an empty bag for the key on its first sample.
        var bag = resourceMetrics.GetOrAdd(key, _ => []);
        bag.Add(value);
    }

    private TimeSpan GetBackoffTimeAggregate() {
        // The counter is incremented first, giving 5 s, 10 s, 30 s and 1 min for failures one to
        // four, then 5 min for every later failure.
        return ++retriesAggregation switch {
            1 => TimeSpan.FromSeconds(5),
            2 => TimeSpan.FromSeconds(10),
            3 => TimeSpan.FromSeconds(30),
            4 => TimeSpan.FromMinutes(1),
            _ => TimeSpan.FromMinutes(5)
        };
    }

    private TimeSpan GetBackoffTimeFlush() {
        // Gives 1, 5, 15 and 30 minutes for failures one to four, then 1 hour for every later
        // failure.
        return ++retriesFlush switch {
            1 => TimeSpan.FromMinutes(1),
            2 => TimeSpan.FromMinutes(5),
            3 => TimeSpan.FromMinutes(15),
            4 => TimeSpan.FromMinutes(30),
            _ => TimeSpan.FromHours(1)
        };
    }
}
