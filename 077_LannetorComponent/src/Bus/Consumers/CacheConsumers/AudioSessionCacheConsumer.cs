/*
 * Mirrors audio session status changes into the session cache and announces the net effect on the
 * bus. On connect the sessions service is initialized, and on disconnect each cached session is
 * deleted one at a time. A changed-sessions message is handled as three passes: add, then update,
 * then remove. Each pass snapshots the cache before and after its edits and publishes an
 * AudioSessionsUpdatedMessage built from the difference between the two. The session repository
 * supplies the stored CustomActionId, which is copied onto cached sessions and keeps sessions that
 * have one from being removed.
 */
using Lannetor.Component.Bus.Messages.AudioSessions;
using Lannetor.Component.Bus.Messages.Targets.Extensions;
using Lannetor.Component.Core.AamConnection;
using Lannetor.Component.Core.AudioSessions.Dto;
using Lannetor.Component.Core.AudioSessions.Dto.AudioSessions;
using Lannetor.Component.Core.AudioSessions.Services;
using Lannetor.Component.Core.Data.AudioSessions.Repository;
using Lannetor.Component.Telemetry;
using Lannetor.Component.WebSockets.Consumers.Dto;
using MassTransit;
using Microsoft.Extensions.Logging;

namespace Lannetor.Component.Bus.Consumers.CacheConsumers;

public class AudioSessionCacheConsumer : IConsumer<AamConnectionMessage>, IConsumer<AudioSessionsChangedMessage>
{
    private readonly IAudioSessionsService _audioSessionsService;
    private readonly IAudioSessionRepository _audioSessionRepository;
    private readonly IBus _bus;
    private readonly ITelemetryService _telemetryService;
    private readonly ILogger<AudioSessionCacheConsumer> _logger;

    public AudioSessionCacheConsumer(
        IAudioSessionsService audioSessionService,
        IAudioSessionRepository audioSessionRepository,
        IBus bus,
        ITelemetryService telemetryService,
        ILogger<AudioSessionCacheConsumer> logger)
    {
        _audioSessionsService = audioSessionService;
        _audioSessionRepository = audioSessionRepository;
        _bus = bus;
        _telemetryService = telemetryService;
        _logger = logger;
    }

    /// <inheritdoc />
    public async Task Consume(ConsumeContext<AamConnectionMessage> context)
    {
        if (context.Message.ConnectionStatus == AamConnectionStatus.Connected)
        {
            await _audioSessionsService.InitializeAsync(context.CancellationToken);
        }

        if (context.Message.ConnectionStatus == AamConnectionStatus.Disconnected)
        {
            var audioSessions = _audioSessionsService.GetAllAudioSessions();

            // Sessions are removed one by one through DeleteSessionAsync rather than by a single
            // cache clear.
            foreach (var audioSession in audioSessions)
            {
                await _audioSessionsService.DeleteSessionAsync(audioSession.Id, context.CancellationToken, false);
            }

            _logger.LogDebug("Deleted all audio sessions from cache after AAM was disconnected.");
        }
    }

    public async Task Consume(ConsumeContext<AudioSessionsChangedMessage> context)
    {
        // The passes run in this fixed order, and each publishes its own message. If one pass
        // throws, the later passes are skipped. The error is logged and reported but not rethrown,
        // and no cache rebuild follows.
        try
        {
            await ProcessAudioSessions(AudioSessionOperation.Add, context.Message.AddedAudioSessions,
                context.CancellationToken);
            await ProcessAudioSessions(AudioSessionOperation.Update, context.Message.UpdatedAudioSessions,
                context.CancellationToken);
            await ProcessAudioSessions(AudioSessionOperation.Remove, context.Message.RemovedAudioSessions,
                context.CancellationToken);
        }
        catch (Exception e)
        {
            _telemetryService.SendException(TelemetryCategory.Cache, e);
            _logger.LogError(e, "AudioSessionCacheConsumer failed to handle updating audio sessions.");
        }
    }

    private async Task ProcessAudioSessions(AudioSessionOperation operationType, List<AudioSessionStatusDto> sessions, CancellationToken ct)
    {
        // An empty list returns before any snapshot, so that pass publishes nothing.
        if(sessions.IsEmpty())
        {
            return;
        }

        // Taken before any edit, to be compared with the snapshot taken after the loop.
        var audioSessionBefore = _audioSessionsService.GetAllAudioSessions();

        foreach (var audioSessionStatus in sessions)
        {
            var audioSession = _audioSessionsService.GetAudioSession(audioSessionStatus.Id);

            // Only sessions already in the cache are processed. An id that is not found, even in
            // the Add pass, is only logged.
            if (audioSession is not null)
            {
                var audioSessionEntity = await _audioSessionRepository.GetByIdAsync(audioSession.Id);

                switch (operationType)
                {
                    // Add and Update share one path: the cached session is edited in place and
                    // written back with UpdateSession.
                    case AudioSessionOperation.Add:
                    case AudioSessionOperation.Update:
                        // When a stored entity exists, its CustomActionId replaces the cached one.
                        // With no entity, the cached value is kept.
                        if (audioSessionEntity is not null && audioSessionEntity.CustomActionId != audioSession.CustomActionId)
                        {
                            audioSession.CustomActionId = audioSessionEntity.CustomActionId;
                        }

                        // The incoming status replaces the cached one only when EqualsTo reports a
                        // difference.
                        if (!audioSessionStatus.EqualsTo(audioSession.AudioSessionStatus))
                        {
                            audioSession.AudioSessionStatus = audioSessionStatus;
                        }

                        var isUpdated = _audioSessionsService.UpdateSession(audioSession);

                        if (!isUpdated)
                        {
                            _logger.LogError("Failed to {operationType} audio session status {AudioSession} in the cached item.", operationType.ToString().ToLower(), audioSessionStatus);
                            // This continue and the break below both move on to the next session;
                            // they differ only in which log line is written.
                            continue;
                        }

                        _logger.LogDebug("Cached item with Id: {Id} updated.", audioSession.Id);
                        break;
                    case AudioSessionOperation.Remove:
                        // A session whose stored entity has a CustomActionId stays cached even
                        // when the message lists it as removed.
                        if (audioSessionEntity is not null && audioSessionEntity.CustomActionId is not null)
                        {
                            _logger.LogDebug(
                                "Not removing audio session with custom action ID from cache because it's handled manually.");
                            continue;
                        }

                        var isDeleted = _audioSessionsService.RemoveSession(audioSession);

                        if (!isDeleted)
                        {
                            _logger.LogError("Failed to {operationType} audio session status {AudioSession} from the cache.", operationType.ToString().ToLower(), audioSessionStatus);
                            continue;
                        }

                        _logger.LogDebug("Cached item with Id: {Id} removed.", audioSession.Id);
                        break;
                    default:
                        continue;
                }
            }
            else
            {
                _logger.LogDebug("{operationType} - Received an AudioSession with ID: {ID}, which did not exist in cache. This session was most likely created by an external api user.", operationType, audioSessionStatus.Id);
            }
        }

        var audioSessionAfter = _audioSessionsService.GetAllAudioSessions();

        await PublishAudioSessionUpdateMessageAsync(audioSessionBefore, audioSessionAfter, ct);
    }

    private async Task PublishAudioSessionUpdateMessageAsync(List<AudioSessionDto> audioSessionBefore, List<AudioSessionDto> audioSessionAfter, CancellationToken ct)
    {
        // BeforeUpdate gets before.AreDifferent(after) and AfterUpdate gets
        // after.AreDifferent(before), so each side holds only the entries the extension reports as
        // differing from the other snapshot.
        var audioSessionRemoved = audioSessionBefore.AreDifferent(audioSessionAfter);
        var audioSessionsAddedAndUpdated = audioSessionAfter.AreDifferent(audioSessionBefore);

        // A message is published only when the after-side list has entries. A pass whose
        // differences show up only on the before side publishes nothing.
        if (audioSessionsAddedAndUpdated.Count > 0)
        {
            await _bus.Publish(new AudioSessionsUpdatedMessage
            {
                AfterUpdate = audioSessionsAddedAndUpdated,
                BeforeUpdate = audioSessionRemoved
            }, ct);
        }
    }
}
