/*
 * Pre-checks for WebSocket endpoints. On failure they write the status code and a small JSON error
 * body straight to the response. A request without a WebSocket gets a 400 and a debug telemetry
 * event. IsDeviceAvailable answers 503 and returns false when the Aam connection is not Connected,
 * or when the target device is missing or is neither Online nor Playing. Only a true result leaves
 * the response for the caller to write.
 */
namespace Lannetor.Component.BFF.Shared.Utils;

using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;
using System.Net.WebSockets;
using Lannetor.Component.Core.Target.Services;
using Lannetor.Component.Core.AamConnection.Services;
using Lannetor.Component.Core.AamConnection;
using Lannetor.Component.Telemetry;
using Lannetor.Component.Shared.Enum;

public class WebSocketRequestHandler(
  ITelemetryService telemetryService,
  IAamConnectionService aamConnectionService,
  ITargetService targetService,
  ILogger<WebSocketRequestHandler> logger) :
  IWebSocketRequestHandler
{
  public async Task HandleNonWebsocketRequest(HttpContext context, CancellationToken ct)
  {
    telemetryService.SendTelemetry(TelemetryCategory.Debug, "Paging");
    logger.LogError("Unexpectedly called websocket endpoint without a websocket.");
    context.Response.StatusCode = StatusCodes.Status400BadRequest;
    await context.Response.BodyWriter.WriteAsync("{\"Message\": \"Not a websocket request\"}"u8.ToArray(), ct);
  }

  public async Task<bool> IsDeviceAvailable(HttpContext context, int targetId, CancellationToken ct)
  {
    var connection = aamConnectionService.GetCurrentConnectionStatus();
    if (connection.ConnectionStatus != AamConnectionStatus.Connected)
    {
      logger.LogInformation("User tried to perform a websocket request but Zentrix Audio Manager Pro was offline.");
      context.Response.StatusCode = StatusCodes.Status503ServiceUnavailable;
      await context.Response.BodyWriter.WriteAsync("{\"Message\": \"Zentrix Audio Manager Pro is unavailable\"}"u8.ToArray(), ct);
      return false;
    }

    var devices = targetService.GetAllDevices();
    var device = devices.FirstOrDefault((device) => {
      // Ids are read as '_'-separated with the number second, so "dev_12" yields 12 and matches
      // targetId 12. An id whose second part is not numeric is logged and skipped.
      var parsed = int.TryParse(device.Id.Split('_')[1], out int parsedId);

      if (!parsed) {
        logger.LogWarning("A device had an invalid id when looking for matching id in streaming profiles. Id: {id}", device.Id);
        return false;
      }

      return parsedId == targetId;
      });

    // When no device matches, status is null, and that case falls through to the 503.
    var status = device?.Status;
    if (status is DeviceStatus.Online or DeviceStatus.Playing)
      return true;

    logger.LogInformation("User tried to perform a websocket request but the target device was offline.");
    context.Response.StatusCode = StatusCodes.Status503ServiceUnavailable;
    await context.Response.BodyWriter.WriteAsync("{\"Message\": \"Device is unavailable\"}"u8.ToArray(), ct);
    return false;
  }
}
