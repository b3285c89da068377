/*
 * Hosted service that samples the process's CPU percentage and working-set memory about once per
 * second into per-key concurrent bags. Once a day it sends the min, max, average and count of each
 * as telemetry and clears the samples. StartAsync launches two loops, one for sampling and one for
 * flushing, both tied to a linked cancellation source. StopAsync cancels that source and awaits
 * CleanupCompleted, which the flush loop sets after its final flush. After a failure, each loop
 * restarts its inner task following a growing backoff, and its retry counter resets after a
 * successful pass.
 */
using System.Collections.Concurrent;
using System.Diagnostics;
using Lannetor.Component.Telemetry;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace Lannetor.Component.Core.Metrics.Services;

public class ResourceMetrics : IResourceMetrics, IHostedService
{
	private readonly ITelemetryService telemetryService;

	private readonly ILogger<IResourceMetrics> Logger;

	private readonly TimeSpan intervalAggregate;

	private readonly TimeSpan intervalFlush;

	/// <summary>
	/// Keyed by "cpu" and "ram". Each bag accumulates samples until FlushAndClear empties the whole
	/// dictionary.
	/// </summary>
	private readonly ConcurrentDictionary<string, ConcurrentBag<double>> resourceMetrics;

	/// <summary>
	/// Linked to the host's stopping token; cancelling it stops both loops and their per-attempt
	/// sources.
	/// </summary>
	private CancellationTokenSource? ctsLinked;

	/// <summary>
	/// Replaced on every loop attempt, and cancelled before a backoff wait.
	/// </summary>
	private CancellationTokenSource? ctsTimerTaskAggregate;

	private CancellationTokenSource? ctsTimerTaskFlush;

	private bool isRunning;

	private int retriesAggregation;

	private int retriesFlush;

	private Task? timerTaskAggregate;

	private Task? timerTaskFlush;

	/// <summary>
	/// Set to true after the final flush on shutdown, or to false when shutdown arrives during a
	/// flush backoff wait. StopAsync awaits it.
	/// </summary>
	public TaskCompletionSource<bool> CleanupCompleted { get; }

	public ResourceMetrics(ITelemetryService telemetryService, ILogger<IResourceMetrics> logger)
	{
		this.telemetryService = telemetryService;
		Logger = logger;
		intervalAggregate = TimeSpan.FromSeconds(1.0);
		intervalFlush = TimeSpan.FromDays(1.0);
		resourceMetrics = new ConcurrentDictionary<string, ConcurrentBag<double>>();
		CleanupCompleted = new TaskCompletionSource<bool>();
	}

	public async Task StartAsync(CancellationToken stoppingToken)
	{
		try
		{
			if (isRunning)
			{
				Logger.LogDebug("Resource usage metrics is already started.", Array.Empty<object>());
				return;
			}
			Logger.LogInformation("Starting resource usage metrics.", Array.Empty<object>());
			// The loop tasks are started without being awaited, so StartAsync returns at once.
			// isRunning blocks a second start.
			ctsLinked = CancellationTokenSource.CreateLinkedTokenSource(stoppingToken);
			StartLongRunningTimerTaskFlush(ctsLinked.Token);
			StartLongRunningTimerTaskAggregate(ctsLinked.Token);
			isRunning = true;
			await Task.CompletedTask;
		}
		catch (Exception exception)
		{
			isRunning = false;
			Logger.LogError(exception, "Failed to start resource metrics, try to flush and clear resource usage metrics.", Array.Empty<object>());
			telemetryService.SendException(TelemetryCategory.ResourceMetrics, exception);
		}
	}

	public async Task StopAsync(CancellationToken cancellationToken)
	{
		try
		{
			if (!isRunning)
			{
				Logger.LogDebug("Tried to stop resource usage metrics, but it was not started.", Array.Empty<object>());
				return;
			}
			Logger.LogDebug("Stop and flush resource usage metrics.", Array.Empty<object>());
			if (ctsLinked != null)
			{
				// Cancellation reaches both loops through their linked per-attempt sources.
				await ctsLinked.CancelAsync();
			}
			// When the flush loop reports false (no final flush happened), StopAsync awaits the
			// timer tasks directly instead.
			if (!(await CleanupCompleted.Task))
			{
				await Task.WhenAll(timerTaskAggregate ?? Task.CompletedTask, timerTaskFlush ?? Task.CompletedTask);
			}
		}
		catch (OperationCanceledException exception)
		{
			// Awaiting a cancelled timer task throws this exception, so it is logged only at debug
			// level.
			Logger.LogDebug(exception, "A task was cancelled and cleanup failed to flush.", Array.Empty<object>());
		}
		catch (Exception exception)
		{
			Logger.LogError(exception, "Stopping resource usage metrics failed.", Array.Empty<object>());
		}
		finally
		{
			Logger.LogDebug("Resource usage metrics is stopped.", Array.Empty<object>());
			// Reset on every path, so a later StartAsync can run again.
			isRunning = false;
		}
	}

	/// <summary>
	/// Each pass creates a fresh linked source and inner task, then awaits that task until it
	/// throws.
	/// </summary>
	private async Task StartLongRunningTimerTaskFlush(CancellationToken stoppingToken)
	{
		while (!stoppingToken.IsCancellationRequested)
		{
			try
			{
				ctsTimerTaskFlush = CancellationTokenSource.CreateLinkedTokenSource(stoppingToken);
				timerTaskFlush = TimerTaskFlushAndClear(ctsTimerTaskFlush.Token);
				CatchAndThrowFromTask(timerTaskFlush);
				await timerTaskFlush;
			}
			catch (OperationCanceledException) when (stoppingToken.IsCancellationRequested)
			{
				// The host-cancellation filter is tested first, so shutdown lands here even though
				// the linked per-attempt source is cancelled too. This branch performs one last
				// flush and then signals cleanup.
				Logger.LogInformation("Resource usage metrics FlushAndClear is requested to stop. Flush and clear data.", Array.Empty<object>());
				FlushAndClear();
				CleanupCompleted.TrySetResult(result: true);
				retriesFlush = 0;
				isRunning = false;
				break;
			}
			catch (OperationCanceledException exception) when (ctsTimerTaskFlush?.IsCancellationRequested ?? false)
			{
				// Reached only when the per-attempt source was cancelled but the stopping token
				// was not. The loop then ends without retrying.
				Logger.LogError(exception, "Resource usage metrics FlushAndClear task was cancelled due to an exception occured.", Array.Empty<object>());
				telemetryService.SendException(TelemetryCategory.ResourceMetrics, exception);
				break;
			}
			catch (Exception ex)
			{
				// For any other failure, the loop cancels the attempt, waits the backoff and
				// starts a new attempt. The first failure waits 1 minute; the fifth and later
				// failures wait 1 hour.
				try
				{
					if (ctsTimerTaskFlush != null)
					{
						await ctsTimerTaskFlush.CancelAsync();
					}
					TimeSpan backoffTimeFlush = GetBackoffTimeFlush();
					Logger.LogError(ex, "FlushAndClear task for resource metrics failed, retry attempt {Retries} - waiting {TotalMinutes} minute/s then retry.", retriesFlush, backoffTimeFlush.TotalMinutes);
					// Honors stoppingToken, so a shutdown during the wait jumps to the inner
					// catch.
					await Task.Delay(backoffTimeFlush, stoppingToken);
				}
				catch (OperationCanceledException)
				{
					Logger.LogDebug("Resource metric usage FlushAndClear execution was cancelled in retry state.", Array.Empty<object>());
					// Signals false, so StopAsync falls back to awaiting the timer tasks and no
					// final flush happens.
					CleanupCompleted.TrySetResult(result: false);
					break;
				}
			}
		}
	}

	/// <summary>
	/// Unlike the flush loop, a normal completion of the inner task exits this loop. That task only
	/// returns normally once its token is cancelled.
	/// </summary>
	private async Task StartLongRunningTimerTaskAggregate(CancellationToken stoppingToken)
	{
		while (!stoppingToken.IsCancellationRequested)
		{
			try
			{
				ctsTimerTaskAggregate = CancellationTokenSource.CreateLinkedTokenSource(stoppingToken);
				timerTaskAggregate = TimerTaskAggregateResources(ctsTimerTaskAggregate.Token);
				CatchAndThrowFromTask(timerTaskAggregate);
				await timerTaskAggregate;
				break;
			}
			catch (OperationCanceledException) when (stoppingToken.IsCancellationRequested)
			{
				Logger.LogInformation("Resource usage metrics aggregation task is requested to stop. Stopped aggregating data.", Array.Empty<object>());
				retriesAggregation = 0;
				break;
			}
			catch (OperationCanceledException exception) when (ctsTimerTaskAggregate?.IsCancellationRequested ?? false)
			{
				Logger.LogError(exception, "Resource usage metrics FlushAndClear task was cancelled due to an exception occured.", Array.Empty<object>());
				telemetryService.SendException(TelemetryCategory.ResourceMetrics, exception);
				break;
			}
			catch (Exception ex)
			{
				try
				{
					if (ctsTimerTaskAggregate != null)
					{
						await ctsTimerTaskAggregate.CancelAsync();
					}
					TimeSpan backoffTimeAggregate = GetBackoffTimeAggregate();
					Logger.LogError(ex, "Aggregation task for resource metrics failed, retry attempt {Retries} - waiting {TotalSeconds} second/s then retry.", retriesAggregation, backoffTimeAggregate.TotalSeconds);
					await Task.Delay(backoffTimeAggregate, stoppingToken);
				}
				catch (OperationCanceledException)
				{
					// After this, the while condition sees the cancelled token and the loop ends.
					Logger.LogDebug("Resource metric usage Aggregation execution was cancelled in retry state.", Array.Empty<object>());
				}
			}
		}
	}

	/// <summary>
	/// The continuation runs only when the task faults, and it rethrows the task's
	/// AggregateException. For any other outcome, the OnlyOnFaulted continuation is cancelled.
	/// </summary>
	private static async Task CatchAndThrowFromTask(Task task)
	{
		await task.ContinueWith(delegate(Task t)
		{
			if (t.IsFaulted)
			{
				throw t.Exception!;
			}
		}, TaskContinuationOptions.OnlyOnFaulted);
	}

	/// <summary>
	/// There is no explicit delay here because GetCpuUsage itself waits intervalAggregate (1 s).
	/// Each pass therefore adds one cpu and one ram sample per second, which comes to about 86,400
	/// of each per day.
	/// </summary>
	private async Task TimerTaskAggregateResources(CancellationToken ct)
	{
		while (!ct.IsCancellationRequested)
		{
			AggregateResourceUsage("cpu", await GetCpuUsage(ct));
			AggregateResourceUsage("ram", GetMemoryUsage());
			retriesAggregation = 0;
		}
	}

	/// <summary>
	/// Waits the full interval before the first flush, so the first telemetry arrives one day after
	/// start. Cancellation during the delay throws OperationCanceledException to the flush loop.
	/// </summary>
	private async Task TimerTaskFlushAndClear(CancellationToken ct)
	{
		while (!ct.IsCancellationRequested)
		{
			await Task.Delay(intervalFlush, ct);
			FlushAndClear();
			retriesFlush = 0;
		}
	}

	/// <summary>
	/// Sends nothing when the dictionary is empty or either key is missing. In those cases Clear is
	/// skipped, so existing samples are kept.
	/// </summary>
	private void FlushAndClear()
	{
		if (resourceMetrics.IsEmpty)
		{
			Logger.LogWarning("Resource metrics has nothing to flush, dictionary empty.", Array.Empty<object>());
			return;
		}
		if (!resourceMetrics.TryGetValue("cpu", out var cpuCollection))
		{
			Logger.LogWarning("Resource metrics missing key for CPU.", Array.Empty<object>());
			return;
		}
		if (!resourceMetrics.TryGetValue("ram", out var ramCollection))
		{
			Logger.LogWarning("Resource metrics missing key for RAM.", Array.Empty<object>());
			return;
		}
		// Values are formatted with two decimals in invariant culture (12.3456 becomes "12.35");
		// entry counts are plain integers.
		telemetryService.SendTelemetry(TelemetryCategory.ResourceMetrics, "Resource metrics", new Dictionary<string, string>
		{
			{
				"cpuMax",
				cpuCollection.Max().ToString("F2", System.Globalization.CultureInfo.InvariantCulture)
			},
			{
				"cpuMin",
				cpuCollection.Min().ToString("F2", System.Globalization.CultureInfo.InvariantCulture)
			},
			{
				"cpuAverage",
				cpuCollection.Average().ToString("F2", System.Globalization.CultureInfo.InvariantCulture)
			},
			{
				"cpuEntries",
				cpuCollection.Count.ToString(System.Globalization.CultureInfo.InvariantCulture)
			},
			{
				"ramMax",
				ramCollection.Max().ToString("F2", System.Globalization.CultureInfo.InvariantCulture)
			},
			{
				"ramMin",
				ramCollection.Min().ToString("F2", System.Globalization.CultureInfo.InvariantCulture)
			},
			{
				"ramAverage",
				ramCollection.Average().ToString("F2", System.Globalization.CultureInfo.InvariantCulture)
			},
			{
				"ramEntries",
				ramCollection.Count.ToString(System.Globalization.CultureInfo.InvariantCulture)
			}
		});
		// Removes both bags; the next sample recreates them through GetOrAdd.
		resourceMetrics.Clear();
	}

	/// <summary>
	/// Measures the processor time used over one interval, normalized by wall time and core count.
	/// </summary>
	private async Task<double> GetCpuUsage(CancellationToken ct)
	{
		Process process = Process.GetCurrentProcess();
		Stopwatch stopWatch = Stopwatch.StartNew();
		TimeSpan startTime = process.TotalProcessorTime;
		await Task.Delay(intervalAggregate, ct);
		// Refresh discards the Process object's cached data before the second reading.
		process.Refresh();
		TimeSpan endTime = process.TotalProcessorTime;
		stopWatch.Stop();
		double cpuUsedMs = (endTime - startTime).TotalMilliseconds;
		// Example: 400 ms of CPU over 1000 ms on 4 cores gives 400 / (1000 × 4) × 100 = 10%.
		return cpuUsedMs / (stopWatch.Elapsed.TotalMilliseconds * (double)Environment.ProcessorCount) * 100.0;
	}

	/// <summary>
	/// Working set in mebibytes: bytes / 1024 / 1024, so 104,857,600 bytes gives 100.0.
	/// </summary>
	private static double GetMemoryUsage()
	{
		return Process.GetCurrentProcess().WorkingSet64 / 1024.0 / 1024.0;
	}

	/// <summary>
	/// GetOrAdd creates the bag on the first sample for a key, including the first sample after a
	/// Clear.
	/// </summary>
	private void AggregateResourceUsage(string key, double value)
	{
		ConcurrentBag<double> concurrentBag = resourceMetrics.GetOrAdd(key, (string _) => new ConcurrentBag<double>());
		concurrentBag.Add(value);
	}

	/// <summary>
	/// Increments before matching, so the first failure waits 5 s, then 10 s, 30 s and 1 min; the
	/// fifth and later failures wait 5 min.
	/// </summary>
	private TimeSpan GetBackoffTimeAggregate()
	{
		return ++retriesAggregation switch
		{
			1 => TimeSpan.FromSeconds(5.0),
			2 => TimeSpan.FromSeconds(10.0),
			3 => TimeSpan.FromSeconds(30.0),
			4 => TimeSpan.FromMinutes(1.0),
			_ => TimeSpan.FromMinutes(5.0)
		};
	}

	/// <summary>
	/// Same scheme on a longer scale: 1, 5, 15 and 30 minutes, then 1 hour. The counter resets
	/// after a successful flush or the shutdown flush.
	/// </summary>
	private TimeSpan GetBackoffTimeFlush()
	{
		return ++retriesFlush switch
		{
			1 => TimeSpan.FromMinutes(1.0),
			2 => TimeSpan.FromMinutes(5.0),
			3 => TimeSpan.FromMinutes(15.0),
			4 => TimeSpan.FromMinutes(30.0),
			_ => TimeSpan.FromHours(1.0)
		};
	}
}
