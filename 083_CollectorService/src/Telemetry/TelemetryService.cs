/*
 * Buffers collector telemetry in memory and ships it through a lazily created telemetry instance,
 * with every read and write of the buffer done under one shared async lock. Crash records,
 * per-category exception counts and a restart counter are recorded synchronously whatever the
 * sharing setting, while metrics aggregates are buffered asynchronously and only when sharing is
 * allowed. The send methods check the sharing setting first. The general and fatal sends emit a
 * heartbeat and the buffered crash, restart, metrics and error events, then flush or report the
 * fatal exception. Every outgoing property set passes through AsTuple, WithUserInfo and
 * ToStringDictionary, which appends machine and user names.
 */
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Text.Json;
using Telvonex.Core.Threading;
using Telvonex.Telemetry;
using CollectorService.AppConfiguration.Model;
using CollectorService.Metrics.Model.Aggregation;
using CollectorService.Telemetry.Model;
using NatsAdmin.Telemetry;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace CollectorService.Telemetry;

/// <summary>
/// Collects telemetry between sends and forwards it to one ITelemetryInstance; the CA1031
/// suppression covers the general exception handling applied to telemetry.
/// </summary>
[SuppressMessage(
    "Design",
    "CA1031: Do not catch general exception types",
    Justification = "That's the default telemetry error handling logic")]
public class TelemetryService : ITelemetryService
{
    /// <summary>
    /// The synchronous methods block on LockAsync while the async methods await it, so both
    /// kinds of caller go through the same gate.
    /// </summary>
    private readonly AsyncLock telemetryDataLock = new AsyncLock();
    /// <summary>
    /// The single buffer for crash records, exception counts, the restart counter and metrics
    /// aggregates; every method that touches it, including the static helpers reached from the send
    /// methods, runs while telemetryDataLock is held.
    /// </summary>
    private readonly TelemetryDataModel telemetryData = new TelemetryDataModel();

    /// <summary>
    /// Used as the key comparer of each per-category exception dictionary, so exceptions it treats
    /// as equal share one occurrence counter.
    /// </summary>
    private readonly ExceptionTypeAndStackTraceComparer
        exceptionTypeAndStackTraceComparer = new ExceptionTypeAndStackTraceComparer();

    /// <summary>
    /// Built on first access to Value, which the send paths reach only after MaySendTelemetry
    /// returned true; the settings passed to the factory are those current at that first access.
    /// </summary>
    private readonly Lazy<ITelemetryInstance> telemetryInstance;
    private readonly ITelemetryInstanceFactory telemetryInstanceFactory;
    private readonly ILogger<TelemetryService> logger;
    private readonly AcsEnvironment acsEnvironment;
    private readonly ITelemetrySettingsService telemetrySettingsService;
    private readonly TelemetryAppSettings telemetryAppSettings;
    /// <summary>
    /// Static, so it is set once when the type is first used and is shared by all instances; the
    /// heartbeat measures uptime from it.
    /// </summary>
    private static readonly DateTime ServiceStartDateUtc = DateTime.UtcNow;

    public TelemetryService(
        ILogger<TelemetryService> logger,
        IOptions<AcsEnvironment> acsEnvironmentOptions,
        IOptions<TelemetryAppSettings> telemetryAppSettingsOptions,
        ITelemetryInstanceFactory telemetryInstanceFactory,
        ITelemetrySettingsService telemetrySettingsService)
    {
        this.logger = logger;
        acsEnvironment = acsEnvironmentOptions.Value;
        telemetryAppSettings = telemetryAppSettingsOptions.Value;
        this.telemetryInstanceFactory = telemetryInstanceFactory;
        this.telemetrySettingsService = telemetrySettingsService;

        telemetryInstance = new Lazy<ITelemetryInstance>(CreateTelemetryInstance);
    }

    public void AddCollectorExecutableCrashData(
        TimeSpan executionTimeSpan,
        int? exitCode,
        string errorOut)
    {
        // Crash records are buffered even when sharing is disabled; they stay in the buffer until
        // a general or fatal send reports and clears them.
        using (telemetryDataLock.LockAsync(CancellationToken.None).GetAwaiter().GetResult())
        {
            telemetryData.CrashData.Add(
                new CollectorCrashData(
                    DateTime.UtcNow,
                    executionTimeSpan,
                    exitCode,
                    errorOut));
        }
    }

    public void AddErrorToTelemetry(TelemetryCategory category, Exception exception)
    {
        using (telemetryDataLock.LockAsync(CancellationToken.None).GetAwaiter().GetResult())
        {
            // Counts occurrences per category and per equal exception: the first exception in a
            // category creates its dictionary with count 1, a repeat equal exception raises that
            // count to 2, and a new distinct one is added with count 1.
            if (!telemetryData.ExceptionsByCategory.TryGetValue(
                    category,
                    out IDictionary<Exception, int>? exceptions))
            {
                // The dictionary is created with the comparer so that later lookups match by its
                // equality rather than by reference.
                exceptions = new Dictionary<Exception, int>(exceptionTypeAndStackTraceComparer)
                {
                    [exception] = 1
                };

                telemetryData.ExceptionsByCategory[category] = exceptions;

                return;
            }

            if (exceptions.ContainsKey(exception))
            {
                exceptions[exception]++;

                return;
            }

            exceptions[exception] = 1;
        }
    }

    /// <inheritdoc />
    public async Task<bool> SendFatalErrorTelemetryAsync(
        TelemetryCategory category,
        Exception exception,
        CancellationToken ct)
    {
        // When sharing is disabled this returns true without touching the buffer, so callers see a
        // skipped send as a success and buffered data stays in place.
        if (!MaySendTelemetry())
        {
            logger.LogInformation("Skipped sending fatal telemetry data.");

            return true;
        }
        
        using (await telemetryDataLock.LockAsync(ct))
        {
            // All buffered data is reported before the fatal exception itself, which is sent with
            // one occurrence and isFatal set.
            await SendTelemetryEventsAndExceptionsAsync(telemetryInstance.Value, telemetryData, ct);
            var sendResult = await SendErrorTelemetryAsync(
                telemetryInstance.Value,
                category,
                exception,
                occurrences: 1,
                isFatal: true,
                ct);

            // Only the exception counts depend on the fatal send succeeding; crash and metrics
            // buffers were already cleared while their events were being handed to the instance.
            if (sendResult)
            {
                telemetryData.ExceptionsByCategory.Clear();
            }
            logger.LogInformation("Fatal error telemetry data is sent.");

            return sendResult;
        }
    }


    public void IncreaseCollectorExecutableRestartCountPerDay()
    {
        using (telemetryDataLock.LockAsync(CancellationToken.None).GetAwaiter().GetResult())
        {
            // The current counter value goes into every restart event, including when it is zero.
            telemetryData.RestartCounter++;
        }
    }

    /// <inheritdoc />
    public async Task<bool> SendTelemetryEventsAndExceptionsAsync(CancellationToken ct)
    {
        if (!MaySendTelemetry())
        {
            logger.LogInformation("Skipped sending telemetry data.");

            return true;
        }
        
        using (await telemetryDataLock.LockAsync(ct))
        {
            await SendTelemetryEventsAndExceptionsAsync(telemetryInstance.Value, telemetryData, ct);
            // Flushing after queuing the events decides the result; exception counts are cleared
            // only when the flush reports success, so on failure they are reported again on the
            // next send.
            var flushResult = await telemetryInstance.Value.FlushAsync(ct);

            if (flushResult)
            {
                telemetryData.ExceptionsByCategory.Clear();
            }
            logger.LogInformation("Telemetry data is sent. Flush result is {FlushedSuccessfully}", flushResult);

            return flushResult;
        }
    }

    public async Task AddCollectorMetricsDataAsync(
        AggregateResult aggregatedData,
        CancellationToken ct)
    {
        // Unlike crash records and error counts, metrics aggregates are not buffered at all while
        // sharing is disabled.
        if (!MaySendTelemetry())
        {
            logger.LogInformation("Skipped adding collector metrics.");

            return;
        }
        
        using (await telemetryDataLock.LockAsync(ct))
        {
            telemetryData.CollectorMetricsData.Add(aggregatedData);
        }
    }

    /// <inheritdoc />
    public async Task<bool> SendEventTelemetryAsync(
        IEnumerable<TelemetryEvent> events,
        CancellationToken ct)
    {
        if (!MaySendTelemetry())
        {
            logger.LogInformation("Skipped sending telemetry data.");

            return true;
        }
        
        using (await telemetryDataLock.LockAsync(ct))
        {
            // The lock is taken although the buffer is not read, so these events and their flush
            // do not interleave with the other send methods.
            SendTelemetryEvents(events);
            var flushResult = await telemetryInstance.Value.FlushAsync(ct);

            logger.LogInformation("Event telemetry data is sent. Flush result is {FlushedSuccessfully}", flushResult);

            return flushResult;
        }
    }

    private bool MaySendTelemetry()
    {
        // Read on every call, so a change in the sharing setting affects the next send or metrics
        // add.
        return telemetrySettingsService.GetTelemetrySettings().MayShareAnonymousData;
    }

    private void SendTelemetryEvents(IEnumerable<TelemetryEvent> events)
    {
        foreach (var @event in events)
        {
            telemetryInstance.Value.Event(
                @event.TelemetryCategory,
                @event.EventLabel,
                @event.TelemetryProperties,
                @event.LimitBypass,
                @event.FeedbackBypass);
        }
    }

    private static async Task SendErrorTelemetryAsync(
        ITelemetryInstance telemetryInstance,
        TelemetryDataModel telemetryData,
        CancellationToken ct)
    {
        // Each category and exception pair becomes one exception report carrying its accumulated
        // count; the dictionaries are not modified during the loop because the caller holds the
        // lock.
        foreach (var category in telemetryData.ExceptionsByCategory.Keys)
        {
            foreach (var exception in telemetryData.ExceptionsByCategory[category].Keys)
            {
                var occurrences = telemetryData.ExceptionsByCategory[category][exception];

                var sendResult = await SendErrorTelemetryAsync(
                    telemetryInstance,
                    category,
                    exception,
                    occurrences,
                    isFatal: false,
                    ct);
            }
        }
    }

    private static async Task<bool> SendErrorTelemetryAsync(
        ITelemetryInstance telemetryInstance,
        TelemetryCategory category,
        Exception exception,
        int occurrences,
        bool isFatal,
        CancellationToken ct)
    {
        // Fatal reports also set the feedback bypass flag, while buffered non-fatal errors do not.
        bool feedbackBypass = isFatal;
        // None of these keys may be ComputerName or WindowsUserName, because WithUserInfo appends
        // those and ToStringDictionary would throw on a duplicate key.
        var telemetryProperties = new Dictionary<TelemetryProperty, string>
        {
            [TelemetryProperty.ExceptionCategory] = category.ToString(),
            [TelemetryProperty.ExceptionName] = exception.GetType().FullName ?? string.Empty,
            [TelemetryProperty.ExceptionStackTrace] = exception.StackTrace ?? string.Empty,
            [TelemetryProperty.ExceptionMessage] = exception.Message,
            [TelemetryProperty.ExceptionOccurrences] = occurrences.ToString(CultureInfo.InvariantCulture)
        };

        return await telemetryInstance.ExceptionAsync(
            category.ToString(),
            exception,
            isFatal,
            ct,
            telemetryProperties.AsTuple().WithUserInfo().ToStringDictionary(),
            feedbackBypass);
    }

    private static async Task SendTelemetryEventsAndExceptionsAsync(
        ITelemetryInstance telemetryInstance,
        TelemetryDataModel telemetryData,
        CancellationToken ct)
    {
        // The heartbeat and restart count go out on every send, while crash, metrics and error
        // events appear only when something was buffered.
        SendHeartBeatTelemetry(telemetryInstance);
        SendCrashDataTelemetry(telemetryInstance, telemetryData);
        SendNumberOfRestartsTelemetry(telemetryInstance, telemetryData);
        SendCollectorMetricsTelemetry(telemetryInstance, telemetryData);
        await SendErrorTelemetryAsync(telemetryInstance, telemetryData, ct);
    }

    private static void SendCrashDataTelemetry(
        ITelemetryInstance telemetryInstance,
        TelemetryDataModel telemetryData)
    {
        foreach (var crashData in telemetryData.CrashData)
        {
            var telemetryProperties = new Dictionary<TelemetryProperty, string>
            {
                [TelemetryProperty.OccurrenceTime] = crashData.OccurrenceTime.ToString(CultureInfo.InvariantCulture),
                [TelemetryProperty.ExecutionTime] = crashData.ExecutionTime.ToString("c"),
                [TelemetryProperty.ErrorOut] = crashData.ErrorOut
            };
            // The exit code property is added only when an exit code was recorded, so events
            // without one carry no ExitCode key.
            if (crashData.ExitCode.HasValue)
            {
                telemetryProperties.Add(TelemetryProperty.ExitCode, crashData.ExitCode.Value.ToString());
            }

            telemetryInstance.Event(
                TelemetryCategory.CollectorExecutableCrashData.ToString(),
                TelemetryEventLabel.CrashData.ToString(),
                telemetryProperties.AsTuple().WithUserInfo().ToStringDictionary());
        }

        // Cleared once all records are handed to the instance, independent of whether a later
        // flush succeeds.
        telemetryData.CrashData.Clear();
    }

    private static void SendNumberOfRestartsTelemetry(
        ITelemetryInstance telemetryInstance,
        TelemetryDataModel telemetryData)
    {
        var telemetryProperties = new Dictionary<TelemetryProperty, string>
        {
            [TelemetryProperty.RestartCounter] = telemetryData.RestartCounter.ToString(CultureInfo.InvariantCulture)
        };

        telemetryInstance.Event(
            TelemetryCategory.CollectorExecutableCrashData.ToString(),
            TelemetryEventLabel.RestartCounter.ToString(),
            telemetryProperties.AsTuple().WithUserInfo().ToStringDictionary());
    }

    private static void SendCollectorMetricsTelemetry(
        ITelemetryInstance telemetryInstance,
        TelemetryDataModel telemetryData)
    {
        // Nothing is sent and nothing is cleared when no aggregates are buffered.
        if (telemetryData.CollectorMetricsData.IsEmpty())
        {
            return;
        }

        foreach (var metricAggregate in telemetryData.CollectorMetricsData)
        {
            var telemetryProperties = new Dictionary<TelemetryProperty, string>
            {
                [TelemetryProperty.StartDate] =
                    metricAggregate.FromDateTimeUtc.ToString("yyyy-MM-ddTHH:mm:ss.fffZ"),
                [TelemetryProperty.EndDate] = metricAggregate.ToDateTimeUtc.ToString("yyyy-MM-ddTHH:mm:ss.fffZ"),
                [TelemetryProperty.MetricsAggregate] = JsonSerializer.Serialize(
                    metricAggregate,
                    new JsonSerializerOptions
                    {
                        AllowTrailingCommas = false,
                        WriteIndented = false
                    })
            };

            telemetryInstance.Event(
                TelemetryCategory.CollectorMetrics.ToString(),
                TelemetryEventLabel.MetricsAggregationResult.ToString(),
                telemetryProperties.AsTuple().WithUserInfo().ToStringDictionary());
        }

        telemetryData.CollectorMetricsData.Clear();
    }

    private static void SendHeartBeatTelemetry(ITelemetryInstance telemetryInstance)
    {
        // Uptime is written with two decimals in the invariant culture; for example, 3.5 hours
        // since start becomes "3.50".
        var serviceUpTimeInHours = (DateTime.UtcNow - ServiceStartDateUtc).TotalHours;
        var telemetryProperties = new Dictionary<TelemetryProperty, string>
        {
            [TelemetryProperty.ServiceStartedUtcTime] = ServiceStartDateUtc.ToString("O"),
            [TelemetryProperty.ServiceUptimeHours] =
                serviceUpTimeInHours.ToString("F2", CultureInfo.InvariantCulture),
        };

        telemetryInstance.Event(
            TelemetryCategory.ComponentHeartbeat.ToString(),
            TelemetryEventLabel.OpenTelemetryCollectorHeartBeat.ToString(),
            telemetryProperties.AsTuple().WithUserInfo().ToStringDictionary());
    }

    /// <summary>
    /// The settings are read again here rather than taken from an earlier MaySendTelemetry call,
    /// and they are combined with the environment and app settings into the context passed to the
    /// factory.
    /// </summary>
    private ITelemetryInstance CreateTelemetryInstance()
    {
        var settings = telemetrySettingsService.GetTelemetrySettings();

        var context = new TelemetryContext(
            acsEnvironment,
            telemetryAppSettings,
            settings);

        return  telemetryInstanceFactory.CreateInstance(context);
    }
}
