/*
 * Collects non-fatal exceptions per category and sends them, fatal exceptions and events through a
 * telemetry instance, but only while the current settings allow anonymous data sharing. Settings
 * are held under their own lock and replaced by UpdateTelemetrySettings, either as a whole model
 * or as just the sharing flag. The telemetry instance is built lazily from the settings on first
 * use, so a model must be set before any send that gets past the sharing check. Adding and every
 * send share one async lock around the exception counts, which are cleared only after a successful
 * flush or fatal send.
 */
using System.Globalization;
using System.Runtime.CompilerServices;
using Telvonex.Telemetry;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using NatsAdmin.AppConfiguration.Model;
using NatsAdmin.Common;
using NatsAdmin.Telemetry.Model;

[assembly: InternalsVisibleTo("NatsAdmin.Tests")]

namespace NatsAdmin.Telemetry;

public class TelemetryService : ITelemetryService
{
    public const int ApplicationInsightsPropertiesMaximumValueLength = 8192;

    private readonly IOptions<AcsEnvironment> acsEnvironment;
    private readonly IOptions<TelemetryAppSettings> telemetryAppSettings;
    private readonly ILogger logger;
    private readonly ITelemetryInstanceFactory telemetryInstanceFactory;
    /// <summary>
    /// Serializes access to the collected exception counts and all sends and flushes. Because of
    /// this, a send cannot clear counts while another call is adding to them.
    /// </summary>
    private readonly AsyncLock telemetryExceptionDataLock = new();
    private readonly ExceptionTypeAndStackTraceComparer exceptionTypeAndStackTraceComparer = new();
    /// <summary>
    /// Created on the first access to Value. telemetrySettings must be assigned by then, otherwise
    /// creation throws.
    /// </summary>
    private readonly Lazy<ITelemetryInstance> telemetryInstance;
    private readonly TelemetryExceptionDataModel telemetryExceptionData = new();
    private readonly object telemetrySettingsLock = new();

    /// <summary>
    /// Null until the model overload of UpdateTelemetrySettings is called. While it is null,
    /// sharing counts as disallowed and every add or send is skipped.
    /// </summary>
    private TelemetrySettingsModel? telemetrySettings;

    public TelemetryService(IOptions<AcsEnvironment> acsEnvironment,
        IOptions<TelemetryAppSettings> telemetryAppSettings, ILogger<TelemetryService> logger,
        ITelemetryInstanceFactory telemetryInstanceFactory)
    {
        this.acsEnvironment = acsEnvironment;
        this.telemetryAppSettings = telemetryAppSettings;
        this.logger = logger;
        this.telemetryInstanceFactory = telemetryInstanceFactory;
        telemetryInstance = new Lazy<ITelemetryInstance>(CreateTelemetryInstance);
    }

    internal TelemetrySettingsModel? TelemetrySettings
    {
        get
        {
            lock (telemetrySettingsLock)
            {
                return telemetrySettings;
            }
        }
    }

    private bool MayShareAnonymousData
    {
        get
        {
            lock (telemetrySettingsLock)
            {
                // Null settings count as false.
                return telemetrySettings?.MayShareAnonymousData == true;
            }
        }
    }

    public void UpdateTelemetrySettings(TelemetrySettingsModel updatedTelemetrySettings)
    {
        lock (telemetrySettingsLock)
        {
            telemetrySettings = updatedTelemetrySettings;
            logger.LogInformation("Changed telemetry settings to {TelemetrySettings}.", telemetrySettings);
        }
    }

    public void UpdateTelemetrySettings(bool enableTelemetry)
    {
        lock (telemetrySettingsLock)
        {
            // The bool overload only edits an existing model, so without one the flag is dropped.
            if (telemetrySettings is null)
            {
                logger.LogWarning("Discarding telemetry enabled setting as no telemetry settings model has been assigned");
                return;
            }

            // The with expression copies the record, changing only MayShareAnonymousData and
            // keeping the other values from the server.
            telemetrySettings = telemetrySettings with { MayShareAnonymousData = enableTelemetry };
            logger.LogInformation("Changed telemetry settings to {TelemetrySettings}.", telemetrySettings);
        }
    }

    public void AddNonFatalErrorToTelemetry(TelemetryCategory category, Exception exception)
    {
        // Exceptions raised while sharing is off are not kept, so they are never sent even if
        // sharing is enabled later.
        if (!MayShareAnonymousData)
        {
            logger.LogInformation("Skipped adding exception to non-fatal error telemetry data.");
            return;
        }

        using var lockForExceptionData = telemetryExceptionDataLock.Lock();
        // Counts exceptions per category, and the comparer decides which exceptions count as the
        // same one. Example: one exception added three times in a category gives one entry with
        // count 3, which is later sent once with occurrences "3".
        if (!telemetryExceptionData.ExceptionsByCategory.TryGetValue(category, out var exceptionsInCategory))
        {
            exceptionsInCategory = new Dictionary<Exception, int>(exceptionTypeAndStackTraceComparer) { [exception] = 1 };
            telemetryExceptionData.ExceptionsByCategory[category] = exceptionsInCategory;
        }
        else if (!exceptionsInCategory.TryAdd(exception, 1))
        {
            exceptionsInCategory[exception] += 1;
        }
    }

    public async Task<bool> SendNonFatalErrorTelemetryAsync(CancellationToken ct)
    {
        if (!MayShareAnonymousData)
        {
            logger.LogInformation("Skipped sending non-fatal error telemetry data.");
            // With sharing disabled this returns true, so callers treat the skipped send as
            // success.
            return true;
        }

        using var lockForExceptionData = await telemetryExceptionDataLock.LockAsync(ct);

        await SendNonFatalExceptionTelemetryAsync(ct);
        var flushedSuccessfully = await telemetryInstance.Value.FlushAsync(ct);
        // Counts are cleared only after a successful flush. On failure they stay, with their
        // totals, and are sent again on the next call.
        if (flushedSuccessfully)
        {
            telemetryExceptionData.ExceptionsByCategory.Clear();
        }

        logger.LogInformation("Non-fatal error telemetry data is sent. Flush result is {FlushedSuccessfully}", flushedSuccessfully);
        return flushedSuccessfully;
    }

    public async Task<bool> SendFatalErrorTelemetryAsync(
        TelemetryCategory category, Exception exception, CancellationToken ct)
    {
        if (!MayShareAnonymousData)
        {
            logger.LogInformation("Skipped sending fatal telemetry data.");
            return true;
        }

        using var lockForExceptionData = await telemetryExceptionDataLock.LockAsync(ct);

        // Also prepare telemetry for previous non-fatal exceptions as they otherwise will vanish upon exiting this client
        await SendNonFatalExceptionTelemetryAsync(ct);

        // Exceptions must be sent individually, i.e., immediately, to the external service
        var flushedSuccessfully = await SendExceptionTelemetryAsync(category, exception, 1, true, ct);

        // Clearing depends only on the fatal exception's result; the non-fatal send results are
        // discarded.
        if (flushedSuccessfully)
        {
            telemetryExceptionData.ExceptionsByCategory.Clear();
        }

        logger.LogInformation("Fatal error telemetry data is sent.");
        return flushedSuccessfully;
    }

    public async Task<bool> SendEventTelemetryAsync(IEnumerable<TelemetryEvent> events, CancellationToken ct)
    {
        if (!MayShareAnonymousData)
        {
            logger.LogInformation("Skipped sending telemetry data.");
            return true;
        }

        // Takes the exception-data lock as well, so event sends never overlap a non-fatal or fatal
        // send.
        using var lockForExceptionData = await telemetryExceptionDataLock.LockAsync(ct);

        // Each event is passed to the instance, and only the flush result becomes the return
        // value.
        SendTelemetryEvents(events);
        var flushedSuccessfully = await telemetryInstance.Value.FlushAsync(ct);
        logger.LogInformation("Event telemetry data is sent. Flush result is {FlushedSuccessfully}", flushedSuccessfully);
        return flushedSuccessfully;
    }

    private void SendTelemetryEvents(IEnumerable<TelemetryEvent> events)
    {
        foreach (var telemetryEvent in events)
        {
            telemetryInstance.Value.Event(
                telemetryEvent.TelemetryCategory, telemetryEvent.EventLabel,
                telemetryEvent.TelemetryProperties, telemetryEvent.LimitBypass, telemetryEvent.FeedbackBypass);
        }
    }

    private async Task SendNonFatalExceptionTelemetryAsync(CancellationToken ct)
    {
        logger.LogDebug("Preparing to send non-fatal exception telemetry.");

        var numberOfDistinctNonFatalExceptions = 0;
        // Callers hold the exception-data lock, so AddNonFatalErrorToTelemetry cannot change these
        // dictionaries while the loop runs.
        foreach (var category in telemetryExceptionData.ExceptionsByCategory.Keys)
        {
            foreach (var exception in telemetryExceptionData.ExceptionsByCategory[category].Keys)
            {
                var occurrences = telemetryExceptionData.ExceptionsByCategory[category][exception];
                // Per-exception results are ignored. The caller's flush or fatal send decides
                // whether the counts are cleared.
                _ = await SendExceptionTelemetryAsync(category, exception, occurrences, false, ct);
                numberOfDistinctNonFatalExceptions++;
            }
        }

        logger.LogInformation(
            "Sent telemetry for {NumberOfDistinctNonFatalExceptions} distinct non-fatal exceptions.",
            numberOfDistinctNonFatalExceptions);
    }

    private async Task<bool> SendExceptionTelemetryAsync(
        TelemetryCategory category, Exception exception,
        int occurrences, bool isFatal, CancellationToken ct)
    {
        // Only fatal exceptions pass limitBypass as true.
        var limitBypass = isFatal;
        // A missing type name or stack trace becomes an empty string; an exception that was never
        // thrown has a null StackTrace, for example. The occurrence count is formatted with
        // invariant culture.
        var properties = new Dictionary<TelemetryProperty, string>
        {
            [TelemetryProperty.ExceptionCategory] = category.ToString(),
            [TelemetryProperty.ExceptionName] = exception.GetType().FullName ?? string.Empty,
            [TelemetryProperty.ExceptionStackTrace] = exception.StackTrace ?? string.Empty,
            [TelemetryProperty.ExceptionMessage] = exception.Message,
            [TelemetryProperty.ExceptionOccurrences] = occurrences.ToString(CultureInfo.InvariantCulture)
        };
        return await telemetryInstance.Value.ExceptionAsync(
            category.ToString(), exception, isFatal, ct,
            properties.ToRawTelemetryProperties(), limitBypass);
    }

    private ITelemetryInstance CreateTelemetryInstance()
    {
        // Reads the settings under the same lock the update methods use, and throws if no model
        // has been assigned yet.
        lock (telemetrySettingsLock)
        {
            if (telemetrySettings is null)
            {
                logger.LogError("Cannot create a telemetry instance when the telemetry settings are null.");
                throw new InvalidOperationException(
                    "Cannot create a telemetry instance when the telemetry settings are null.");
            }

            return telemetryInstanceFactory.CreateInstance(
                new TelemetryContext(acsEnvironment, telemetryAppSettings, telemetrySettings));
        }
    }
}
