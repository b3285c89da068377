/*
 * Receives NotificationMessage instances from MassTransit and routes each one by its
 * "subscription" header to the audio files, audio sessions, targets or volume controllers handler.
 * The four handlers arrive through the constructor, and each receives only the message's Payload.
 * Consume returns the chosen handler's task, so MassTransit awaits that handler's work, including
 * its publish.
 */
using MassTransit;
using Microsoft.Extensions.Logging;
using NotificationWebSocket.Message;

namespace Lannetor.Component.WebSockets.Consumers;

public class NotificationWebsocketConsumer : IConsumer<NotificationMessage>
{
    private readonly NotificationWebsocketAudioFilesHandler notificationWebsocketAudioFilesHandler;
    private readonly NotificationWebsocketAudioSessionHandler notificationWebsocketAudioSessionHandler;
    private readonly NotificationWebsocketTargetsHandler notificationWebsocketTargetsHandler;
    private readonly NotificationWebsocketVolumeControllerHandler notificationWebsocketVolumeControllerHandler;

    private readonly ILogger<NotificationWebsocketConsumer> logger;

    public NotificationWebsocketConsumer(NotificationWebsocketAudioFilesHandler notificationWebsocketAudioFilesHandler,
        NotificationWebsocketAudioSessionHandler notificationWebsocketAudioSessionHandler,
        NotificationWebsocketTargetsHandler notificationWebsocketTargetsHandler,
        NotificationWebsocketVolumeControllerHandler notificationWebsocketVolumeControllerHandler,
        ILogger<NotificationWebsocketConsumer> logger)
    {
        this.notificationWebsocketAudioFilesHandler = notificationWebsocketAudioFilesHandler;
        this.notificationWebsocketAudioSessionHandler = notificationWebsocketAudioSessionHandler;
        this.notificationWebsocketTargetsHandler = notificationWebsocketTargetsHandler;
        this.notificationWebsocketVolumeControllerHandler = notificationWebsocketVolumeControllerHandler;
        this.logger = logger;
    }

    public Task Consume(ConsumeContext<NotificationMessage> context)
    {
        // Logs the whole consume context, not just the payload, for every notification received.
        logger.LogInformation("Received notification: {message}", context);
        // The header value must exactly match one of the lowercase strings below; any other value
        // falls to the last arm.
        var subscriptionType = context.Message.Headers["subscription"];
        // An unmatched subscription type is logged as an error inside a task that completes
        // normally, so the message is consumed without dispatching anything.
        return subscriptionType switch
        {
            "audiofiles" => notificationWebsocketAudioFilesHandler.HandleMessage(context.Message.Payload),
            "audiosessions" => notificationWebsocketAudioSessionHandler.HandleMessage(context.Message.Payload),
            "targets" => notificationWebsocketTargetsHandler.HandleMessage(context.Message.Payload),
            "volumecontrollers" => notificationWebsocketVolumeControllerHandler.HandleMessage(context.Message.Payload),
            _ => Task.Run(() => { logger.LogError("Unhandled subscription type: {subscription}", subscriptionType); })
        };
    }
}
