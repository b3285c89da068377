/*
 * Pushes the device status list from the device service to WebSocket clients on the DeviceStatus
 * topic in response to bus messages. Initialisation of the device cache, added devices and removed
 * devices each trigger a broadcast. An update triggers one only when some device's Status changed.
 * A new subscription gets the current list sent to it alone, so that client sees state without
 * waiting for a change. Each push reads fresh data from the service instead of using the message
 * contents.
 */
using Lannetor.Component.Bus.Messages.Targets.Devices;
using Lannetor.Component.BFF.Aam.Target.Models;
using Lannetor.Component.BFF.Aam.Target.Services;
using Lannetor.Component.BFF.WS;
using Lannetor.Component.BFF.WS.Messages;
using Lannetor.Component.BFF.WS.Models;
using Lannetor.Component.Core.Cache.Messages;
using MassTransit;

namespace Lannetor.Component.BFF.Aam.Target.Consumers
{
    public class DeviceUpdatesConsumer(IBffDeviceService deviceService, IWebSocketPublisher webSocketPublisher) : IConsumer<CacheInitializedMessage>, IConsumer<DevicesAddedMessage>, IConsumer<DevicesUpdatedMessage>, IConsumer<DevicesRemovedMessage>, IConsumer<SubscribedMessage>
    {
        private readonly IBffDeviceService _deviceService = deviceService;
        private readonly IWebSocketPublisher _webSocketPublisher = webSocketPublisher;

        public async Task Consume(ConsumeContext<CacheInitializedMessage> context)
        {
            // This message is shared with other cache types; only the Device type triggers a push.
            if (context.Message.Type == Core.Cache.Enums.CacheType.Device)
            {
                await SendDeviceStatusUpdatesAsync(context.CancellationToken);
            }
        }

        public async Task Consume(ConsumeContext<DevicesAddedMessage> context)
        {
            await SendDeviceStatusUpdatesAsync(context.CancellationToken);
        }

        public async Task Consume(ConsumeContext<DevicesRemovedMessage> context)
        {
            await SendDeviceStatusUpdatesAsync(context.CancellationToken);
        }

        public async Task Consume(ConsumeContext<DevicesUpdatedMessage> context)
        {
            // Pairs each after-update device with a before-update device of the same Id. For
            // example, Id 7 moving from one Status to another triggers the push, while changes to
            // other fields, or a device present only in AfterUpdate, do not.
            if (context.Message.AfterUpdate.Contains(deviceAfter => context.Message.BeforeUpdate.Contains(deviceBefore => deviceBefore.Id == deviceAfter.Id && deviceBefore.Status != deviceAfter.Status)))
            {
                await SendDeviceStatusUpdatesAsync(context.CancellationToken);
            }
        }

        public async Task Consume(ConsumeContext<SubscribedMessage> context)
        {
            SubscribedMessage message = context.Message;

            // The check is on the Connection topic, yet the status goes out under DeviceStatus and
            // only to this subscription.
            if (message.Topics.Contains(WebSocketTopic.Connection))
            {
                var deviceStatus = _deviceService.GetDeviceStatus();

                await _webSocketPublisher.PublishMessageAsync(message.SubscriptionId, new WebSocketMessageModel()
                {
                    Topic = WebSocketTopic.DeviceStatus,
                    Status = WebSocketStatus.Updated,
                    Payload = deviceStatus
                });
            }
        }

        private async Task SendDeviceStatusUpdatesAsync(CancellationToken ct)
        {
            var devices = _deviceService.GetDeviceStatus();

            await _webSocketPublisher.PublishMessageAsync(new WebSocketMessageModel
            {
                Topic = WebSocketTopic.DeviceStatus,
                Status = WebSocketStatus.Updated,
                Payload = devices
            }, ct);
        }
    }
}
