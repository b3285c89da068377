/*
 * Serves a listen-only client WebSocket. It subscribes the socket to the Connection, DeviceStatus,
 * Bonjour and Site topics and keeps receiving until the client sends a close or the token is
 * cancelled. It then removes the subscription.
 */
using Lannetor.Component.BFF.WS;
using Microsoft.Extensions.Logging;
using System.Net.WebSockets;

namespace Lannetor.Component.BFF.Aam.Settings.Services
{
    public class SettingsNotificationService(IWebSocketSubscriber webSocketSubscriber, ILogger<SettingsNotificationService> logger) : ISettingsNotificationService
    {
        private readonly IWebSocketSubscriber _webSocketSubscriber = webSocketSubscriber;
        private readonly ILogger<SettingsNotificationService> _logger = logger;

        public async Task HandleWebSocketAsync(WebSocket socket, CancellationToken ct)
        {
            var subscriptionId = await _webSocketSubscriber.SubscribeAsync(
                socket,
                [ WebSocketTopic.Connection, WebSocketTopic.DeviceStatus, WebSocketTopic.Bonjour, WebSocketTopic.Site ]);

            try
            {
                // Incoming data is read only to detect closing; any content received into the
                // buffer from the client is discarded.
                byte[] receiveBuffer = new byte[1024];

                // Frames are received only so that the socket state advances; a close frame from
                // the client sets CloseReceived and ends the loop.
                while (socket.State != WebSocketState.CloseReceived && !ct.IsCancellationRequested)
                {
                    await socket.ReceiveAsync(receiveBuffer, ct);
                }
            }
            catch (OperationCanceledException)
            {
                _logger.LogDebug("WebSocket connection closed due to cancellation.");
            }
            catch (Exception ex)
            {
                _logger.LogWarning(ex, "Socket unexpectedly closed or aborted.");
            }
            finally 
            {
                // Because this sits in finally, the subscription is removed on every exit path,
                // including the cancellation and error cases logged above.
                await _webSocketSubscriber.UnsubscribeAsync(subscriptionId);
            }
        }
    }
}
