/*
 * Deletes from the database each removed audio session listed in a bus message. Added or changed
 * sessions in the same message are ignored. Any exception is sent to telemetry under the audio
 * category and is not rethrown.
 */
using Lannetor.Component.Core.Data;
using Lannetor.Component.Core.Data.AudioSessions.Repository;
using Lannetor.Component.Telemetry;
using Lannetor.Component.WebSockets.Consumers.Dto;
using MassTransit;

namespace Lannetor.Component.Bus.Consumers.DbConsumers;

public class AudioSessionDbConsumer : IConsumer<AudioSessionsChangedMessage>
{
    private IAudioSessionRepository _audioSessionRepository;
    private ITelemetryService _telemetryService;
    private ILogger<AudioSessionDbConsumer> _logger;

    public AudioSessionDbConsumer(IAudioSessionRepository audioSessionRepository, 
        ITelemetryService telemetryService, ILogger<AudioSessionDbConsumer> logger)
    {
        _audioSessionRepository = audioSessionRepository;
        _telemetryService = telemetryService;
        _logger = logger;
    }

    public async Task Consume(ConsumeContext<AudioSessionsChangedMessage> context)
    {
        // A message with no removed sessions returns before any repository call.
        if (context.Message.RemovedAudioSessions.IsEmpty())
            return;
        try
        {
            foreach (var removedAudioSession in context.Message.RemovedAudioSessions)
            {
                // Sessions are looked up first so that only rows that exist get removed. The debug
                // line is logged whether or not a row is found. A failure on one session skips the
                // rest.
                var audioSessionInDb = await _audioSessionRepository.GetByIdAsync(removedAudioSession.Id);
                _logger.LogDebug("Removing audio session if the session is found in the database with id {audioSessionId}.", removedAudioSession.Id);
                if (audioSessionInDb != null)
                {
                    await _audioSessionRepository.RemoveAsync(removedAudioSession.Id);
                }
            }
        }
        catch (Exception e)
        {
            _telemetryService.SendException(TelemetryCategory.Audio, e);
        }
    }
}
