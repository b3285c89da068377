/*
 * Converts one target notification payload into a TargetChangeMessage and publishes it on the bus.
 * ParseTarget serializes each param's Data to JSON and parses it into a TargetDto. HandleMessage
 * then places each parsed target in AddedTargets, UpdatedTargets or RemovedTargets according to
 * its Action.
 */
using Lannetor.Component.Core.Target.Dto;
using Lannetor.Component.WebSockets.Consumers.Dto;
using Lannetor.Component.WebSockets.Consumers.Exceptions;
using MassTransit;
using Microsoft.Extensions.Logging;
using NotificationWebSocket.Model.JsonRpc;

namespace Lannetor.Component.WebSockets.Consumers;

public class NotificationWebsocketTargetsHandler : BaseNotificationHandler
{
    private readonly IBus bus;
    private readonly ILogger<NotificationWebsocketTargetsHandler> logger;

    public NotificationWebsocketTargetsHandler(IBus bus, ILogger<NotificationWebsocketTargetsHandler> logger)
    {
        this.bus = bus;
        this.logger = logger;
    }

    public override async Task HandleMessage(StompPayload notificationMessage)
    {
        var stompParams = notificationMessage.Params;
        var targetChangeMessage = new TargetChangeMessage();

        foreach (var messageStompParams in stompParams)
        {
            var target = ParseTarget(messageStompParams);
            // ParseTarget has already logged a failed parse as an error, so the entry is skipped
            // here without a further warning.
            if (target == null)
            {
                continue;
            }

            // Each arm ends with continue, which moves to the next param just as break would,
            // because nothing follows the switch inside the loop.
            switch (messageStompParams.Action)
            {
                case "added":
                    targetChangeMessage.AddedTargets.Add(target);
                    continue;
                case "updated":
                    targetChangeMessage.UpdatedTargets.Add(target);
                    continue;
                case "removed":
                    targetChangeMessage.RemovedTargets.Add(target);
                    continue;
                default:
                    logger.LogWarning($"Action not implemented: \"{messageStompParams.Action}\"");
                    continue;
            }
        }

        // One message is sent per payload after the loop, even if all three lists stay empty.
        await bus.Publish(targetChangeMessage);
    }

    private TargetDto? ParseTarget(StompParams messageStompParams)
    {
        var asyncMessage = messageStompParams.Data.ToJsonString();
        try
        {
            return DeserializeMessage<TargetDto>(asyncMessage);
        }
        catch (DeserializeException e)
        {
            logger.LogError("Could not parse data as {TargetDto}.\n\tData: {DataAsJson}, {Exception}",
                typeof(TargetDto), asyncMessage, e);
            // Returning null instead of rethrowing keeps one bad entry from aborting the rest of
            // the payload.
            return null;
        }
    }
}
