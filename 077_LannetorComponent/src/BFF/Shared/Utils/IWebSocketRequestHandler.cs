using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;
using System.Net.WebSockets;
using Lannetor.Component.Core.Target.Services;
using Lannetor.Component.Core.AamConnection.Services;
using Lannetor.Component.Core.AamConnection;
using Lannetor.Component.Telemetry;
using Lannetor.Component.Shared.Enum;

namespace Lannetor.Component.BFF.Shared.Utils;

public interface IWebSocketRequestHandler
{
    Task HandleNonWebsocketRequest(HttpContext context, CancellationToken ct);

    Task<bool> IsDeviceAvailable(HttpContext context, int targetId, CancellationToken ct);
}
