/*
 * Turns one websocket message carrying target changes into a single bus event. Consume walks the
 * message params, deserializes each param's data into a TargetDto through ParseTarget, and files
 * it into the added, updated or removed list of one TargetChangeMessage according to its action
 * string. That message is published once per call, after every param has been handled.
 */
using Lannetor.Component.Core.Target.Dto;
using Lannetor.Component.WebSockets.Consumers.Dto;
using Lannetor.Component.WebSockets.Consumers.Exceptions;
using Lannetor.Component.WebSockets.Models.JsonRpc;
using MassTransit;
using Microsoft.Extensions.Logging;

namespace Lannetor.Component.WebSockets.Consumers;

public class TargetsWebsocketConsumer : BaseConsumer, IWebSocketConsumer
{
    private readonly IBus _bus;
    private readonly ILogger<TargetsWebsocketConsumer> _logger;

    public TargetsWebsocketConsumer(IBus bus, ILogger<TargetsWebsocketConsumer> logger)
    {
        _bus = bus;
        _logger = logger;
    }

    public async Task Consume(IWebSocketConsumeContext context)
    {
        var messageParams = context.Message.Params;
        var changeMessage = new TargetChangeMessage();


        foreach (var messageParam in messageParams)
        {
            // A null result means the data could not be deserialized, so the param is skipped
            // whatever its action.
            var changedTarget = ParseTarget(messageParam);
            if (changedTarget == null) continue;
            switch (messageParam.Action)
            {
                case "added":
                    changeMessage.AddedTargets.Add(changedTarget);
                    break;
                case "updated":
                    changeMessage.UpdatedTargets.Add(changedTarget);
                    break;
                case "removed":
                    changeMessage.RemovedTargets.Add(changedTarget);
                    break;
                // Actions are matched case-sensitively; anything else is logged as a warning and
                // its target is dropped.
                default:
                    _logger.LogWarning($"Action not implemented: \"{messageParam.Action}\"");
                    break;
            }
        }

        // Published even when every param was skipped, so subscribers may receive a message that
        // holds no targets.
        await _bus.Publish(changeMessage);
    }


    private TargetDto? ParseTarget(Param messageParam)
    {
        // Data is written back to JSON text so the shared DeserializeMessage helper can parse it.
        // Only DeserializeException is caught; any other exception propagates out of Consume.
        var dataAsJson = messageParam.Data.ToJsonString();
        try
        {
            return DeserializeMessage<TargetDto>(dataAsJson);
        }
        catch (DeserializeException exception)
        {
            _logger.LogError($"Could not parse data as {typeof(TargetDto)}.\n\tData: {dataAsJson}", exception);
            return null;
        }
    }
}
