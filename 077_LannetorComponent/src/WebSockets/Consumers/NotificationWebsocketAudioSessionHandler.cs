/*
 * Turns one audio-session notification payload into a single AudioSessionsChangedMessage and
 * publishes it on the MassTransit bus. HandleMessage walks the payload's params in order. For each
 * entry, ParseAudioSession deserializes the entry's Data through the base class's
 * DeserializeMessage, and HandleMessage then files the parsed session into the added, updated or
 * removed list according to its Action string. Entries that fail to parse, or that carry any other
 * action, are logged and dropped rather than stopping the batch.
 */
using Lannetor.Component.Core.AudioSessions.Dto;
using Lannetor.Component.WebSockets.Consumers.Dto;
using Lannetor.Component.WebSockets.Consumers.Exceptions;
using MassTransit;
using Microsoft.Extensions.Logging;
using NotificationWebSocket.Model.JsonRpc;

namespace Lannetor.Component.WebSockets.Consumers;

public class NotificationWebsocketAudioSessionHandler : BaseNotificationHandler
{
    private readonly IBus bus;
    private readonly ILogger<NotificationWebsocketAudioSessionHandler> logger;

    public NotificationWebsocketAudioSessionHandler(IBus bus, ILogger<NotificationWebsocketAudioSessionHandler> logger)
    {
        this.bus = bus;
        this.logger = logger;
    }

    public override async Task HandleMessage(StompPayload notificationMessage)
    {
        var stompParams = notificationMessage.Params;
        var audioFilesChangedMessage = new AudioSessionsChangedMessage();

        // Example: params [added A, removed B, moved C] publish Added=[A], Removed=[B],
        // Updated=[], and log a warning for "moved".
        foreach (var messageStompParams in stompParams)
        {
            var audioSession = ParseAudioSession(messageStompParams);
            // Parsing happens before the action check, so an unparseable entry logs this warning
            // even when its action is unknown.
            if (audioSession == null)
            {
                logger.LogWarning("Failed to parse audio session in audio session message {MessageParam}",
                    messageStompParams);
                continue;
            }

            switch (messageStompParams.Action)
            {
                case "added":
                    audioFilesChangedMessage.AddedAudioSessions.Add(audioSession);
                    break;
                case "updated":
                    audioFilesChangedMessage.UpdatedAudioSessions.Add(audioSession);
                    break;
                case "removed":
                    audioFilesChangedMessage.RemovedAudioSessions.Add(audioSession);
                    break;
                default:
                    logger.LogWarning($"Action not implemented: \"{messageStompParams.Action}\"");
                    break;
            }
        }

        // Published once per payload, even when every list is empty because nothing parsed.
        await bus.Publish(audioFilesChangedMessage);
    }

    private AudioSessionStatusDto? ParseAudioSession(StompParams messageStompParams)
    {
        var asyncMessage = messageStompParams.Data.ToJsonString();
        try
        {
            return DeserializeMessage<AudioSessionStatusDto>(asyncMessage);
        }
        catch (DeserializeException e)
        {
            logger.LogError(
                "Could not parse data as {AudioSessionStatusDto}.\n\tData: {DataAsJson}, {Exception}",
                typeof(AudioSessionStatusDto), asyncMessage, e);
            return null;
        }
    }
}
