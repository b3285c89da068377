/*
 * Turns a STOMP notification payload into bus messages about volume controllers. Each params
 * entry's data is deserialized into a VolumeControllerDto and grouped by its action string. Each
 * group is then published as one added, removed or updated message. Entries that fail to parse are
 * logged and dropped, and unknown actions are logged without publishing.
 */
using Lannetor.Component.Core.VolumeControllers.Dto;
using NotificationWebSocket.Model.JsonRpc;
using Lannetor.Component.WebSockets.Consumers.Dto;
using MassTransit;
using Microsoft.Extensions.Logging;

namespace Lannetor.Component.WebSockets.Consumers;
public class NotificationWebsocketVolumeControllerHandler : BaseNotificationHandler
{
    private readonly IBus _bus;
    private readonly ILogger<NotificationWebsocketVolumeControllerHandler> _logger;

    public NotificationWebsocketVolumeControllerHandler(IBus bus,
        ILogger<NotificationWebsocketVolumeControllerHandler> logger)
    {
        _bus = bus;
        _logger = logger;
    }

    public override async Task HandleMessage(StompPayload notificationMessage)
    {
        var stompParamsCollection = notificationMessage.Params;

        // Grouping makes each action yield a single published message: for example, two "added"
        // entries and one "removed" entry give two publishes.
        Dictionary<string, List<VolumeControllerDto>> volumeControllerActions = new Dictionary<string, List<VolumeControllerDto>>();
        foreach (var messageStompParams in stompParamsCollection)
        {
            var volumeController = ParseVolumeController(messageStompParams);
            // A group is only created after a successful parse, so skipped entries never leave an
            // empty list behind.
            if (volumeController == null) continue;

            if (volumeControllerActions.TryGetValue(messageStompParams.Action, out var volumeControllerCollection))
            {
                volumeControllerCollection.Add(volumeController);
            }
            else
            {
                volumeControllerActions.Add(messageStompParams.Action, [volumeController]);
            }
        }

        foreach (var action in volumeControllerActions.Keys)
        {
            // Publishes run one after another, so an exception from one stops the remaining
            // actions from being published.
            await NotifyConsumers(action, volumeControllerActions[action]);
        }
    }

    private VolumeControllerDto? ParseVolumeController(StompParams messageStompParams)
    {
        // The data is turned back into JSON text because DeserializeMessage is called with a
        // string.
        var json = messageStompParams.Data.ToJsonString();

        try
        {
            return DeserializeMessage<VolumeControllerDto>(json);
        }
        catch (Exceptions.DeserializeException e)
        {
            _logger.LogError("Could not parse data as {VolumeControllerDto}.\n\tData: {DataAsJson}, {Exception}", 
                typeof(VolumeControllerDto), json, e);
            // Returning null instead of throwing lets one bad entry be skipped while the rest of
            // the payload is still handled.
            return null;
        }
    }

    private async Task NotifyConsumers(string action, List<VolumeControllerDto> volumeControllers)
    {
        // Action strings are matched exactly and case-sensitively.
        switch (action)
        {
            case "added":
                await _bus.Publish(new AddedVolumeControllersMessage
                {
                    VolumeControllers = volumeControllers,
                });
                break;
            case "removed":
                await _bus.Publish(new RemovedVolumeControllersMessage
                {
                    VolumeControllers = volumeControllers,
                });
                break;
            case "updated":
                await _bus.Publish(new UpdatedVolumeControllersMessage()
                {
                    VolumeControllers = volumeControllers
                });
                break;
            default:
                _logger.LogError("Unknown volume controller action {UnknownAction}", action);
                break;
        }
    }

}
