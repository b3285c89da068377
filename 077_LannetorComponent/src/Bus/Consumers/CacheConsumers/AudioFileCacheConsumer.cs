/*
 * Keeps the in-memory audio file cache in step with bus messages. A connection message loads or
 * clears the whole cache. Added, removed or updated file messages apply each file to the cache in
 * turn. When one file cannot be applied, or a handler throws, the cache is treated as out of sync
 * and rebuilt with the same InitializeAsync call used on connect, and the batch is not continued.
 * After a whole batch applies, the zone web page announcement options and then the target actions
 * are synced, and a per-instance semaphore keeps rebuilds from overlapping.
 */
using Lannetor.Component.Core.AamConnection;
using Lannetor.Component.Core.AcsActions.Dto;
using Lannetor.Component.Core.AcsActions.Services;
using Lannetor.Component.Core.AudioFiles.Services;
using Lannetor.Component.Core.WebPages.Services;
using Lannetor.Component.Telemetry;
using Lannetor.Component.WebSockets.Consumers.Dto;
using MassTransit;
using Microsoft.Extensions.Logging;

namespace Lannetor.Component.Bus.Consumers.CacheConsumers;

/// <summary>
/// One consumer handles four message types; MassTransit sends each message to the Consume overload
/// whose ConsumeContext type matches it.
/// </summary>
public class AudioFileCacheConsumer : IConsumer<AamConnectionMessage>,
                                      IConsumer<AddedAudioFilesDto>,
                                      IConsumer<RemovedAudioFilesDto>,
                                      IConsumer<UpdatedAudioFilesDto>
{
    private readonly IAudioFilesService _audioFilesService;
    private readonly IZoneWebPageService _audioFileConsumerZoneWebPage;
    private readonly IAcsActionService _acsActionService;
    private readonly ITelemetryService _telemetryService;
    private readonly ILogger<AudioFileCacheConsumer> _logger;

    /// <summary>
    /// Guards against concurrent cache reinitializations. Only one reload may run at a time.
    /// </summary>
    private readonly SemaphoreSlim _reinitSemaphore;

    public AudioFileCacheConsumer(
        IAudioFilesService audioFilesService,
        IZoneWebPageService zoneWebPageService,
        IAcsActionService acsActionService,
        ITelemetryService telemetryService,
        ILogger<AudioFileCacheConsumer> logger)
    {
        _audioFilesService = audioFilesService;
        _audioFileConsumerZoneWebPage = zoneWebPageService;
        _acsActionService = acsActionService;
        _telemetryService = telemetryService;
        _logger = logger;
        // Initial and maximum count of 1 make this a single-slot lock, so each successful wait
        // must be paired with one Release or every later rebuild is skipped.
        _reinitSemaphore = new SemaphoreSlim(1, 1);
    }

    /// <inheritdoc />
    public async Task Consume(ConsumeContext<AamConnectionMessage> context)
    {
        // Statuses other than Connected and Disconnected pass both checks and leave the cache as
        // it is. There is no try/catch here, so an InitializeAsync failure propagates to
        // MassTransit.
        if (context.Message.ConnectionStatus == AamConnectionStatus.Connected)
        {
            await _audioFilesService.InitializeAsync(context.CancellationToken);
        }

        if (context.Message.ConnectionStatus == AamConnectionStatus.Disconnected)
        {
            _audioFilesService.ClearCache();
            _logger.LogDebug("Cleared all audio files from the cache after AAM was disconnected.");
        }
    }

    /// <inheritdoc />
    public async Task Consume(ConsumeContext<AddedAudioFilesDto> context)
    {
        // An empty batch returns before the try, so no sync, telemetry or rebuild happens.
        if (context.Message.AudioFiles.IsEmpty())
        {
            return;
        }

        try
        {
            foreach (var audioFile in context.Message.AudioFiles)
            {
                var added = _audioFilesService.AddAudioFile(audioFile);

                // False means the cache already held this file. Example: for files A, B, C where B
                // is already cached, A stays added, B starts the rebuild, and C is never tried.
                // The sync is skipped because the rebuild replaces the whole cache.
                if (!added)
                {
                    _logger.LogWarning(
                        "Failed to add audio file {AudioFile} because it already exists in the cache. " +
                        "Cache is out of sync — reinitializing.", audioFile);
                    await TryReinitializeCacheAsync(context.CancellationToken);
                    return;
                }
            }

            // Reached only when every file in the batch was applied.
            await SyncWithAudioFileConsumersAsync(context.CancellationToken);
        }
        catch (Exception ex)
        {
            // The exception is reported and then swallowed, so the message completes normally and
            // the rebuild is the only recovery.
            _telemetryService.SendException(TelemetryCategory.Cache, ex);
            _logger.LogWarning(ex, "Failed to handle adding audio files. Cache may be out of sync — reinitializing.");
            await TryReinitializeCacheAsync(context.CancellationToken);
        }
    }

    /// <inheritdoc />
    public async Task Consume(ConsumeContext<RemovedAudioFilesDto> context)
    {
        if (context.Message.AudioFiles.IsEmpty())
        {
            return;
        }

        try
        {
            foreach (var audioFile in context.Message.AudioFiles)
            {
                var removed = _audioFilesService.RemoveAudioFile(audioFile);

                if (!removed)
                {
                    _logger.LogWarning(
                        "Failed to remove audio file {AudioFile} because it was not found in the cache. " +
                        "Cache is out of sync — reinitializing.", audioFile);
                    await TryReinitializeCacheAsync(context.CancellationToken);
                    return;
                }
            }

            await SyncWithAudioFileConsumersAsync(context.CancellationToken);
        }
        catch (Exception ex)
        {
            _telemetryService.SendException(TelemetryCategory.Cache, ex);
            _logger.LogWarning(ex, "Failed to handle removing audio files. Cache may be out of sync — reinitializing.");
            await TryReinitializeCacheAsync(context.CancellationToken);
        }
    }

    /// <summary>
    /// Same flow as the add and remove handlers; here a false result means the file was not in the
    /// cache.
    /// </summary>
    public async Task Consume(ConsumeContext<UpdatedAudioFilesDto> context)
    {
        if (context.Message.AudioFiles.IsEmpty())
        {
            return;
        }

        try
        {
            foreach (var audioFile in context.Message.AudioFiles)
            {
                var updated = _audioFilesService.UpdateAudioFile(audioFile);

                if (!updated)
                {
                    _logger.LogWarning(
                        "Failed to update audio file {AudioFile} because it was not found in the cache. " +
                        "Cache is out of sync — reinitializing.", audioFile);
                    await TryReinitializeCacheAsync(context.CancellationToken);
                    return;
                }
            }

            await SyncWithAudioFileConsumersAsync(context.CancellationToken);
        }
        catch (Exception ex)
        {
            _telemetryService.SendException(TelemetryCategory.Cache, ex);
            _logger.LogWarning(ex, "Failed to handle updating audio files. Cache may be out of sync — reinitializing.");
            await TryReinitializeCacheAsync(context.CancellationToken);
        }
    }

    private async Task SyncWithAudioFileConsumersAsync(CancellationToken ct)
    {
        // Announcement options are synced before target actions, and SyncTargetActionsAsync gets
        // an empty request list.
        await _audioFileConsumerZoneWebPage.SyncAnnouncementOptionsAsync(ct);
        await _acsActionService.SyncTargetActionsAsync(new List<AddOrUpdateActionRequestDto>(), ct);
    }

    /// <summary>
    /// Attempts to fully reinitialize the audio file cache, skipping if a reload is already in progress.
    /// Uses a <see cref="SemaphoreSlim"/> guard so concurrent fallback triggers don't queue up and
    /// reload the cache multiple times in sequence.
    /// </summary>
    private async Task TryReinitializeCacheAsync(CancellationToken ct)
    {
        // A zero timeout returns false at once while another rebuild holds the slot, so concurrent
        // callers skip instead of queueing. If ct is already cancelled, WaitAsync throws
        // OperationCanceledException instead of returning false.
        var acquired = await _reinitSemaphore.WaitAsync(0, ct);

        if (!acquired)
        {
            _logger.LogDebug("Audio file cache reinitialization already in progress — skipping concurrent request.");
            return;
        }

        try
        {
            await _audioFilesService.InitializeAsync(ct);
        }
        catch (Exception ex)
        {
            // Rebuild failures are reported and logged but not rethrown, so the calling handler
            // simply ends.
            _telemetryService.SendException(TelemetryCategory.Cache, ex);
            _logger.LogError(ex, "Failed to reinitialize audio file cache after detecting it was out of sync.");
        }
        finally
        {
            // Released in finally so a failed InitializeAsync still frees the slot for the next
            // out-of-sync detection.
            _reinitSemaphore.Release();
        }
    }
}
