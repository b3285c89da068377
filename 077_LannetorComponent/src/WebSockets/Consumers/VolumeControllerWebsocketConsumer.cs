/*
 * Turns one websocket message carrying volume controller changes into bus events, one for each
 * distinct action. Consume deserializes each param through ParseVolumeController, groups the
 * results by action string in a dictionary, and then calls NotifyConsumers for each group, which
 * maps the action to an added, removed or updated message type. For example, params (added A,
 * updated B, added C) give two publishes: added with A and C, and updated with B. Nothing is
 * published when no param parses.
 */
using Lannetor.Component.Core.VolumeControllers.Dto;
using Lannetor.Component.WebSockets.Consumers.Dto;
using Lannetor.Component.WebSockets.Consumers.Exceptions;
using Lannetor.Component.WebSockets.Models.JsonRpc;
using MassTransit;
using Microsoft.Extensions.Logging;

namespace Lannetor.Component.WebSockets.Consumers;

public class VolumeControllerWebsocketConsumer : BaseConsumer, IWebSocketConsumer
{
    private readonly IBus _bus;
    private readonly ILogger<VolumeControllerWebsocketConsumer> _logger;


    public VolumeControllerWebsocketConsumer(IBus bus, ILogger<VolumeControllerWebsocketConsumer> logger)
    {
        _bus = bus;
        _logger = logger;
    }

    public async Task Consume(IWebSocketConsumeContext context)
    {
        var messageParams = context.Message.Params;
        Dictionary<string, List<VolumeControllerDto>> volumeControllerActions = new();
        foreach (var messageParam in messageParams)
        {
            var volumeController = ParseVolumeController(messageParam);
            if (volumeController == null) continue;
            // Keys compare by exact string, so "Added" and "added" would form separate groups.
            if (volumeControllerActions.TryGetValue(messageParam.Action, out var volumeControllers))
            {
                volumeControllers.Add(volumeController);
                continue;
            }

            volumeControllerActions.Add(messageParam.Action, new List<VolumeControllerDto>(1)
            {
                volumeController
            });
        }

        // Each publish is awaited before the next, so an exception from one publish stops the
        // remaining groups from being sent.
        foreach (var actionKey in volumeControllerActions.Keys)
        {
            await NotifyConsumers(actionKey, volumeControllerActions[actionKey]);
        }
    }


    private VolumeControllerDto? ParseVolumeController(Param messageParam)
    {
        // Only DeserializeException is caught here. An unparseable param becomes null, and Consume
        // skips it before grouping.
        var dataAsJson = messageParam.Data.ToJsonString();
        try
        {
            return DeserializeMessage<VolumeControllerDto>(dataAsJson);
        }
        catch (DeserializeException exception)
        {
            _logger.LogError("Could not parse data as {VolumeControllerDto}.\n\tData: {DataAsJson}, {Exception}",
                typeof(VolumeControllerDto), dataAsJson, exception);
            return null;
        }
    }

    private async Task NotifyConsumers(string action, List<VolumeControllerDto> volumeControllers)
    {
        switch (action)
        {
            case "added":
                await _bus.Publish(new AddedVolumeControllersDto()
                {
                    VolumeControllers = volumeControllers
                });
                break;
            case "removed":
                await _bus.Publish(new RemovedVolumeControllersDto()
                {
                    VolumeControllers = volumeControllers
                });
                break;
            case "updated":
                await _bus.Publish(new UpdatedVolumeControllersDto()
                {
                    VolumeControllers = volumeControllers
                });
                break;
            // Unknown actions still arrive here because grouping accepts any string. Their
            // controllers are logged as an error and never published.
            default:
                _logger.LogError("Unknown volume controller action {UnknownAction}", action);
                break;
        }
    }
}
