/*
 * Relays AAM connection status to WebSocket clients as two MassTransit consumers. When a
 * connection message arrives, the connection service turns it into a payload, which is published
 * as an Updated event on the Connection topic without a subscription id. When a client subscribes
 * and its topics include Connection, the current status is fetched with no input message and sent
 * to that subscription alone. A new subscriber thus sees the status without waiting for the next
 * change.
 */
using System;
using System.Linq;
using System.Threading.Tasks;

using Lannetor.Component.BFF.Aam.Connection.Services;
using Lannetor.Component.BFF.WS;
using Lannetor.Component.BFF.WS.Messages;
using Lannetor.Component.BFF.WS.Models;
using Lannetor.Component.Core.AamConnection;

using MassTransit;

namespace Lannetor.Component.BFF.Aam.Connection.Consumers
{
    public class ConnectionStatusConsumer : IConsumer<AamConnectionMessage>, IConsumer<SubscribedMessage>
    {
        IBffAamConnectionService _connectionService;
        IWebSocketPublisher _webSocketPublisher;
        public ConnectionStatusConsumer(IBffAamConnectionService connectionService, IWebSocketPublisher webSocketPublisher) { 
            _connectionService = connectionService;
            _webSocketPublisher = webSocketPublisher;
        }

        public async Task Consume(ConsumeContext<AamConnectionMessage> context)
        {
            // The service builds the payload from the incoming message rather than from stored
            // state.
            var message = _connectionService.GetConnectionMessage(context.Message);
            var messageModel = new WebSocketMessageModel
            {
                Topic = WebSocketTopic.Connection,
                Status = WebSocketStatus.Updated,
                Payload = message
            };
            await _webSocketPublisher.PublishMessageAsync(messageModel);
        }

        public async Task Consume(ConsumeContext<SubscribedMessage> context)
        {
            var subscribed = context.Message;
            // Subscriptions that do not include the Connection topic get nothing from this
            // consumer.
            if (subscribed.Topics.Contains(WebSocketTopic.Connection))
            {
                var message = _connectionService.GetConnectionMessage();
                var messageModel = new WebSocketMessageModel
                {
                    Topic = WebSocketTopic.Connection,
                    Status = WebSocketStatus.Updated,
                    Payload = message
                };
                await _webSocketPublisher.PublishMessageAsync(subscribed.SubscriptionId, messageModel);
            }
        }

    }
}
