using Lannetor.Component.Core.AudioFiles.Dto;
using Lannetor.Component.WebSockets.Consumers.Dto;
using MassTransit;
using Microsoft.Extensions.Logging;
using NotificationWebSocket.Model.JsonRpc;

namespace Lannetor.Component.WebSockets.Consumers;

/// <summary>
/// Groups the audio files of a payload by action and publishes one added, removed or updated
/// message per action, as the volume controller handler does.
/// </summary>
public class NotificationWebsocketAudioFilesHandler : BaseNotificationHandler
{
    private readonly IBus _bus;
    private readonly ILogger<NotificationWebsocketAudioFilesHandler> _logger;

    public NotificationWebsocketAudioFilesHandler(IBus bus, ILogger<NotificationWebsocketAudioFilesHandler> logger)
    {
        _bus = bus;
        _logger = logger;
    }

    public override async Task HandleMessage(StompPayload notificationMessage)
    {
        var audioFileActions = new Dictionary<string, List<AudioFileDto>>();
        foreach (var messageStompParams in notificationMessage.Params)
        {
            var json = messageStompParams.Data.ToJsonString();
            AudioFileDto audioFile;
            try
            {
                audioFile = DeserializeMessage<AudioFileDto>(json);
            }
            catch (Exceptions.DeserializeException e)
            {
                _logger.LogError("Could not parse data as {AudioFileDto}.\n\tData: {DataAsJson}, {Exception}", typeof(AudioFileDto), json, e);
                continue;
            }

            if (audioFileActions.TryGetValue(messageStompParams.Action, out var audioFiles))
            {
                audioFiles.Add(audioFile);
            }
            else
            {
                audioFileActions.Add(messageStompParams.Action, [audioFile]);
            }
        }

        foreach (var (action, audioFiles) in audioFileActions)
        {
            switch (action)
            {
                case "added":
                    await _bus.Publish(new AddedAudioFilesDto { AudioFiles = audioFiles });
                    break;
                case "removed":
                    await _bus.Publish(new RemovedAudioFilesDto { AudioFiles = audioFiles });
                    break;
                case "updated":
                    await _bus.Publish(new UpdatedAudioFilesDto { AudioFiles = audioFiles });
                    break;
                default:
                    _logger.LogError("Unknown audio file action {UnknownAction}", action);
                    break;
            }
        }
    }
}
