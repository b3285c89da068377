/*
 * Forwards Bonjour server discovery events from the MassTransit bus to WebSocket clients. Each
 * BonjourServerMessage becomes a Bonjour-topic message, and its status is mapped so that
 * Discovered, Closed and Changed become Added, Removed and Updated. These messages are published
 * through the publisher overload that takes no subscription id. When a SubscribedMessage includes
 * the Bonjour topic, the discovery service is started if it is not running, and each server it
 * currently knows is sent as Added to that subscription only. Both paths build their payload with
 * GetServerPayload.
 */
using Lannetor.Component.BFF.Aam.Settings.Consumers.Messages;
using Lannetor.Component.BFF.Aam.Settings.Dto;
using Lannetor.Component.BFF.Aam.Settings.Models;
using Lannetor.Component.BFF.Aam.Settings.Services;
using Lannetor.Component.BFF.WS;
using Lannetor.Component.BFF.WS.Messages;
using Lannetor.Component.BFF.WS.Models;
using MassTransit;
using Microsoft.Extensions.Logging;

namespace Lannetor.Component.BFF.Aam.Settings.Consumers;

public class BonjourConsumer(
    IBonjourService bonjourService,
    IWebSocketPublisher webSocketPublisher,
    ILogger<BonjourConsumer> logger)
    : IConsumer<BonjourServerMessage>, IConsumer<SubscribedMessage>
{
    private readonly IBonjourService _bonjourService = bonjourService;
    private readonly IWebSocketPublisher _webSocketPublisher = webSocketPublisher;
    private readonly ILogger<BonjourConsumer> _logger = logger;

    public async Task Consume(ConsumeContext<BonjourServerMessage> context)
    {
        var message = context.Message;
        _logger.LogDebug("Received BonjourServerMessage with status {Status} for server {ServerId} ({HostName})", message.Status, message.Server.Id, message.Server.DisplayName);
        
        await _webSocketPublisher.PublishMessageAsync(
            new WebSocketMessageModel
            {
                Topic = WebSocketTopic.Bonjour,
                Status = GetWebSocketStatus(message.Status),
                Payload = GetServerPayload(message.Server)
            }
        );
    }
    
    public async Task Consume(ConsumeContext<SubscribedMessage> context)
    {
        var message = context.Message;
        
        // Subscriptions to other topics are ignored, so other consumers of SubscribedMessage
        // handle them.
        if (!message.Topics.Contains(WebSocketTopic.Bonjour))
            return;
        
        // Discovery starts lazily on the first Bonjour subscription rather than when the consumer
        // is created.
        if (!_bonjourService.IsRunning())
            _bonjourService.Start();
        
        var servers = _bonjourService.GetDiscoveredServers();
        
        // This replays a snapshot to the new subscriber only; later changes reach it through the
        // Bonjour-topic messages above.
        foreach (var server in servers)
        {
            await _webSocketPublisher.PublishMessageAsync(
                message.SubscriptionId,
                new WebSocketMessageModel
                {
                    Topic = WebSocketTopic.Bonjour,
                    Status = WebSocketStatus.Added,
                    Payload = GetServerPayload(server)
                }
            );
        }
    }
    
    private static AamServerModel GetServerPayload(AamBonjourServerDto server)
    {
        return new AamServerModel
        {
            Id = server.Id,
            HostName = $"{server.DisplayName} ({server.IpAddress})",
            IpAddress = server.IpAddress
        };
    }
    
    private static WebSocketStatus GetWebSocketStatus(AamServerStatus status)
    {
        return status switch
        {
            AamServerStatus.Discovered => WebSocketStatus.Added,
            AamServerStatus.Closed     => WebSocketStatus.Removed,
            AamServerStatus.Changed    => WebSocketStatus.Updated,
            _                          => throw new ArgumentOutOfRangeException(nameof(status), $"Unknown AamServerStatus: {status}")
        };
    }
}
