/*
 * Detects NATS broker crashes from the Windows event log and turns each new one into a telemetry
 * event. CheckForCrashAsync compares the latest crash event with the last one handled, which is
 * loaded once from a JSON file in the component data folder. When the record ids differ, it reads
 * the filtered tail of the broker's server log and queues a crash record. It then writes the new
 * event back to the file, so a restart does not report it twice. GetEventsAsync later drains that
 * queue into telemetry events. Two async locks guard the last-handled event and the queue.
 */
using System.Diagnostics;
using System.IO;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using NatsAdmin.AppConfiguration.Model;
using NatsAdmin.Common;
using NatsAdmin.Common.Serialization;
using NatsAdmin.NatsBroker.CrashDetection.Model;
using NatsAdmin.Telemetry;
using NatsAdmin.Telemetry.Model;

namespace NatsAdmin.NatsBroker.CrashDetection;

public class BrokerCrashDetector : IBrokerCrashDetector, ITelemetrySource
{
    private const string PersistedLastBrokerCrashEventFileName = "LastBrokerCrashEvent.json";

    private readonly IOptions<TelemetryAppSettings> telemetryAppSettings;
    private readonly ILogger<BrokerCrashDetector> logger;
    private readonly IWindowsEventLogScanner windowsEventLogScanner;
    private readonly ITelemetryService telemetryService;
    private readonly INatsBrokerVersionService natsBrokerVersionService;
    private readonly IFileReader fileReader;
    /// <summary>
    /// Bound to the persisted-event file path in the constructor; reads and writes of the last
    /// handled crash both go through it.
    /// </summary>
    private readonly Lazy<ISerializer<BrokerCrashEvent>> brokerCrashEventSerializer;
    private readonly AsyncLock lastHandledBrokerCrashLock = new();
    /// <summary>
    /// When both locks are held, CheckForCrashAsync takes lastHandledBrokerCrashLock first and this
    /// one second. GetEventsAsync and GetFoundBrokerCrashDataAsync take only this one, so the two
    /// locks are never taken in the opposite order.
    /// </summary>
    private readonly AsyncLock foundCrashDataLock = new();
    private readonly Queue<NatsBrokerCrashData> foundCrashData = new();
    private readonly string brokerCrashEventFilePath;
    private readonly string natsBrokerLogFilePath;

    private BrokerCrashEvent? lastHandledBrokerCrash;
    /// <summary>
    /// True means the persisted file has not been read yet. The first CheckForCrashAsync that
    /// reaches the comparison reads the file and sets this to false, so the file is read once per
    /// instance.
    /// </summary>
    private bool hasReadPersistedBrokerCrashEvent = true;

    public BrokerCrashDetector(IOptions<AcsEnvironment> acsEnvironment,
                               IOptions<TelemetryAppSettings> telemetryAppSettings,
                               ILogger<BrokerCrashDetector> logger,
                               IWindowsEventLogScanner windowsEventLogScanner,
                               ITelemetryService telemetryService,
                               INatsBrokerVersionService natsBrokerVersionService,
                               ISerializerFactory<BrokerCrashEvent> serializerFactory,
                               IFileReader fileReader)
    {
        this.telemetryAppSettings = telemetryAppSettings;
        this.logger = logger;
        this.windowsEventLogScanner = windowsEventLogScanner;
        this.telemetryService = telemetryService;
        this.natsBrokerVersionService = natsBrokerVersionService;
        this.fileReader = fileReader;
        brokerCrashEventFilePath = Path.Combine(acsEnvironment.Value.AcsComponentDataPath, PersistedLastBrokerCrashEventFileName);
        brokerCrashEventSerializer = new Lazy<ISerializer<BrokerCrashEvent>>(
            serializerFactory.CreateInstance(brokerCrashEventFilePath, BrokerCrashEventSerializationContext.Default.BrokerCrashEvent));
        // The broker's server log is expected in a sibling folder of the component data path,
        // reached through "..".
        natsBrokerLogFilePath = Path.Combine(acsEnvironment.Value.AcsComponentDataPath, @"..\TELVONEX NATS Broker\nats-server.log");
    }

    public async Task CheckForCrashAsync(string crashDetectionContext, CancellationToken ct)
    {
        using IDisposable? scope = logger.BeginScope(crashDetectionContext);

        Stopwatch stopwatch = Stopwatch.StartNew();
        logger.LogDebug("Checking for a recent broker crash...");

        BrokerCrashEvent? latestCrashEvent = windowsEventLogScanner.FindLatestBrokerCrashEvent();
        if (latestCrashEvent == null)
        {
            logger.LogDebug("No event in windows event log found indicating a broker crash.");
            return;
        }

        logger.LogDebug("Latest crash event's record id: {RecordId}", latestCrashEvent.RecordId);

        using (await lastHandledBrokerCrashLock.LockAsync(ct))
        {
            if (hasReadPersistedBrokerCrashEvent)
            {
                lastHandledBrokerCrash = TryReadBrokerCrashEventFromFile();
                hasReadPersistedBrokerCrashEvent = false;
            }

            // A crash counts as new when nothing was handled before, or when the record id
            // differs. For example, if the last handled id is 41 and the latest is 42, the crash
            // is reported. If both are 42, only a debug message is logged.
            if (lastHandledBrokerCrash == null || latestCrashEvent.RecordId != lastHandledBrokerCrash.RecordId)
            {
                logger.LogWarning("Found a broker crash event: {CrashEvent}", latestCrashEvent);

                // Read and filtering failures, including cancellation, return an empty list, so
                // the crash is still queued, just without log lines.
                var natsServerLogTailLines = await GetNatsServerLogTailAsync(ct);

                var crashData = new NatsBrokerCrashData(natsServerLogTailLines, latestCrashEvent.TimeCreated, crashDetectionContext,
                                                        latestCrashEvent.CrashType);

                using (await foundCrashDataLock.LockAsync(ct))
                {
                    foundCrashData.Enqueue(crashData);
                }

                // The in-memory value is updated even if the file write below fails. This process
                // then skips the event, but after a restart it may report the event again.
                lastHandledBrokerCrash = latestCrashEvent;
                TryWriteBrokerCrashEventToFile(latestCrashEvent);
            }
            else
            {
                logger.LogDebug("Found same crash event again.");
            }

            stopwatch.Stop();
            logger.LogDebug("Finished checking for broker crash. Total time: {Time} ms", stopwatch.Elapsed.TotalMilliseconds);
        }
    }

    public async Task<IEnumerable<TelemetryEvent>> GetEventsAsync(CancellationToken ct)
    {
        List<TelemetryEvent> telemetryEvents = [];

        using (await foundCrashDataLock.LockAsync(ct))
        {
            // Dequeuing empties the queue, so each crash record becomes at most one telemetry
            // event across calls.
            while (foundCrashData.TryDequeue(out NatsBrokerCrashData? crashData))
            {
                var serverLogTail = string.Join(Environment.NewLine, crashData.ServerLogTailLines);
                // Make sure that serverLogTail does not exceed the 8 KiB limit for telemetry event
                // properties. This also ensures that there is enough space for additional crash
                // event properties.
                const int maxAllowedServerLogTailLength = 8192;
                // Keeps the last 8192 characters, measured from the end. A 10000-character tail is
                // cut from index 1808 onward. A 500-character tail stays whole.
                serverLogTail = serverLogTail[^Math.Min(serverLogTail.Length, maxAllowedServerLogTailLength)..];

                Dictionary<TelemetryProperty, string> crashEventProperties = new()
                {
                    { TelemetryProperty.CrashEventTimeCreated, crashData.TimeCreated.ToString("O") },
                    { TelemetryProperty.CrashType, crashData.CrashType.ToString() },
                    { TelemetryProperty.CrashDetectionContext, crashData.CrashDetectionContext },
                    { TelemetryProperty.ServerLogTail, serverLogTail }
                };

                // The version is requested again for each queued crash. When it is null the
                // property is left out rather than sent empty.
                var brokerVersion = await natsBrokerVersionService.TryGetVersionAsync(ct);
                if (brokerVersion != null)
                    crashEventProperties.Add(TelemetryProperty.NatsBrokerVersion, brokerVersion);

                telemetryEvents.Add(new TelemetryEvent(TelemetryCategory.NatsBrokerCrash.ToString(),
                                                       TelemetryEventLabel.BrokerCrashEvent.ToString(),
                                                       crashEventProperties.ToRawTelemetryProperties()));
            }
        }

        return telemetryEvents;
    }

    /// <summary>
    /// Returns a copy of the queue without dequeuing, so later telemetry collection still sees the
    /// same records.
    /// </summary>
    internal async Task<IList<NatsBrokerCrashData>> GetFoundBrokerCrashDataAsync(CancellationToken ct)
    {
        using (await foundCrashDataLock.LockAsync(ct))
        {
            return foundCrashData.ToList();
        }
    }

    private BrokerCrashEvent? TryReadBrokerCrashEventFromFile()
    {
        BrokerCrashEvent? latestCrashEvent = null;

        try
        {
            latestCrashEvent = brokerCrashEventSerializer.Value.Deserialize();
        }
        catch (FileNotFoundException)
        {
            logger.LogDebug("No last broker crash event file for path {FilePath} available.", brokerCrashEventFilePath);
        }
        catch (Exception e)
        {
            logger.LogError(e, "Failed reading broker crash event from file '{FilePath}'.", brokerCrashEventFilePath);
            telemetryService.AddNonFatalErrorToTelemetry(TelemetryCategory.NatsBrokerCrash, e);
        }

        logger.LogDebug("Reading broker event from file finished. Record id: {RecordId}",
                        latestCrashEvent == null ? "No event" : latestCrashEvent.RecordId);

        return latestCrashEvent;
    }

    private void TryWriteBrokerCrashEventToFile(BrokerCrashEvent latestCrashEvent)
    {
        try
        {
            brokerCrashEventSerializer.Value.Serialize(latestCrashEvent);
            logger.LogDebug("Serialized latest crash event {CrashEvent}.", latestCrashEvent);
        }
        catch (Exception e)
        {
            logger.LogError(e, "Failed serializing broker crash event.");
            telemetryService.AddNonFatalErrorToTelemetry(TelemetryCategory.NatsBrokerCrash, e);
        }
    }

    private async Task<IEnumerable<string>> GetNatsServerLogTailAsync(CancellationToken ct)
    {
        try
        {
            return await fileReader.ReadTailAsync(natsBrokerLogFilePath,
                                                  NatsServerLogLineIsNeitherTraceNorDebug,
                                                  telemetryAppSettings.Value.NatsServerLogTailLineCount,
                                                  ct);
        }
        catch (OperationCanceledException)
        {
            logger.LogDebug("Getting the NATS broker's server log tail was cancelled.");
            return [];
        }
        catch (Exception e)
        {
            logger.LogError(e, "Failed reading the last {RequestedNumberOfLines} lines from the NATS server log file at '{FilePath}'.",
                            telemetryAppSettings.Value.NatsServerLogTailLineCount, natsBrokerLogFilePath);
            telemetryService.AddNonFatalErrorToTelemetry(TelemetryCategory.NatsBrokerCrash, e);
            return [];
        }
    }

    /// <summary>
    /// Splitting into at most five parts keeps the message text whole in the last part. Lines with
    /// three or fewer space-separated parts are dropped. Otherwise the fourth part is the level
    /// tag, so "a b c [DBG] text" is dropped and "a b c [INF] text" is kept.
    /// </summary>
    private bool NatsServerLogLineIsNeitherTraceNorDebug(string line)
    {
        var splitParts = line.Split(' ', 5);

        if (splitParts.Length <= 3)
            return false;

        return splitParts[3] is not "[TRC]" and not "[DBG]";
    }
}
