using Lannetor.Component.BFF.WS;
using Microsoft.Extensions.Logging;
using System.Net.WebSockets;

namespace Lannetor.Component.BFF.Aam.Settings.Services;

public interface ISettingsNotificationService
{
    Task HandleWebSocketAsync(WebSocket socket, CancellationToken ct);
}
