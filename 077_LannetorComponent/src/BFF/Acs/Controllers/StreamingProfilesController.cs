/*
 * Exposes two WebSocket endpoints that carry audio between a client and a target device: 'send'
 * opens a paging session for the device and pipes the client's audio into it, while 'receive'
 * streams the device's audio back to the client. Both follow the same order: reject non-WebSocket
 * requests, check that the device is available, accept the socket, hand it to the paging service,
 * then close it. Every failure path ends in TryCloseWebSocketAsync, which catches its own
 * exceptions, so a failed close cannot replace the original error. Errors other than cancellation
 * are sent to telemetry and logged before the socket is closed with an error status.
 */
using System.Net.WebSockets;
using Lannetor.Component.BFF.Shared.Exceptions;
using Lannetor.Component.BFF.Shared.Services;
using Lannetor.Component.BFF.Shared.Utils;
using Lannetor.Component.Config.Api.Attributes;
using Lannetor.Component.Telemetry;
using Lannetor.Component.Telemetry.Aggregation;
using Microsoft.AspNetCore.Mvc;

namespace Lannetor.Component.BFF.Acs.Controllers;

/// <summary>
/// The routes resolve to api/acs/StreamingProfiles/send and api/acs/StreamingProfiles/receive, and
/// the class-level Authorization attribute applies to both.
/// </summary>
[ApiController]
[Route("api/acs/[controller]")]
[Authorization("BasePermission")]
public class StreamingProfilesController : ControllerBase
{
    private readonly IWebSocketRequestHandler _webSocketRequestHandler;
    private readonly IPagingService _pagingService;
    private readonly ILogger<StreamingProfilesController> _logger;
    private readonly ITelemetryService _telemetryService;

    public StreamingProfilesController(IWebSocketRequestHandler webSocketRequestHandler, IPagingService pagingService, ILogger<StreamingProfilesController> logger, ITelemetryService telemetryService)
    {
        _webSocketRequestHandler = webSocketRequestHandler;
        _pagingService = pagingService;
        _logger = logger;
        _telemetryService = telemetryService;
    }

    [Route("send")]
    public async Task SendStreamingProfilesAudioAsync([FromQuery] int targetId, CancellationToken ct)
    {
        // Plain HTTP calls are passed to the handler and end here, before any availability check
        // or socket accept.
        if (!HttpContext.WebSockets.IsWebSocketRequest)
        {
            await _webSocketRequestHandler.HandleNonWebsocketRequest(HttpContext, ct);
            return;
        }

        _logger.LogInformation("Starting streaming profiles websocket connection 'send' stream with deviceId {targetId}", targetId);

        // When the device is not available, the method returns without accepting the socket; any
        // response to the client is left to the handler.
        if (!await _webSocketRequestHandler.IsDeviceAvailable(HttpContext, targetId, ct))
        {
            return;
        }

        // The using declaration disposes the socket when the method exits, after whichever close
        // attempt ran.
        using var webSocket = await HttpContext.WebSockets.AcceptWebSocketAsync();

        string? sessionId = null;

        try
        {
            // The session targets one id built from the prefix dev_ and targetId, so targetId 7
            // gives dev_7, and it fixes the codec, sample format, rate and channel layout for the
            // stream.
            sessionId = await _pagingService.CreateSessionAsync([$"dev_{targetId}"], ct, codecDto: new()
            {
                Codec = "G711_ULAW",
                SampleFormat = "S16",
                SampleRate = 16000,
                ChannelLayout = "MONO",
            });

            // This call runs until the audio pipe ends, and a normal return leads to the
            // normal-closure close below.
            await _pagingService.PipeAudioStreamAsync(sessionId, webSocket, true, ct);

            await TryCloseWebSocketAsync(webSocket, WebSocketCloseStatus.NormalClosure, "", ct);
        }
        catch (OperationCanceledException)
        {
            // Cancellation is treated as the client leaving rather than as an error, so no
            // telemetry is sent. The close uses CancellationToken.None because ct is probably
            // already cancelled and would stop the close at once.
            _logger.LogDebug("Audio stream was cancelled by the client.");
            await TryCloseWebSocketAsync(webSocket, WebSocketCloseStatus.NormalClosure, "", CancellationToken.None);
        }
        catch (BffException ex)
        {
            // BffException is caught before the general Exception so that its message can reach
            // the client as the close description.
            _telemetryService.SendException(TelemetryCategory.Prod, ex);
            _logger.LogError(ex, "Could not upload audio stream when paging.");

            await TryCloseWebSocketAsync(webSocket, WebSocketCloseStatus.InternalServerError, ex.Message, CancellationToken.None);
        }
        catch (Exception ex)
        {
            _telemetryService.SendException(TelemetryCategory.Prod, ex);
            _logger.LogError(ex, "Unexpected error when uploading audio stream.");

            // Unexpected errors close with an empty description, so no internal message reaches
            // the client.
            await TryCloseWebSocketAsync(webSocket, WebSocketCloseStatus.InternalServerError, string.Empty, CancellationToken.None);
        }
    }

    [Route("receive")]
    public async Task ReceiveStreamingProfilesAudioAsync([FromQuery] int targetId, CancellationToken ct)
    {
        if (!HttpContext.WebSockets.IsWebSocketRequest)
        {
            await _webSocketRequestHandler.HandleNonWebsocketRequest(HttpContext, ct);
            return;
        }

        _logger.LogInformation("Starting streaming profiles websocket connection 'receive' stream with {deviceId}", targetId);

        if (!await _webSocketRequestHandler.IsDeviceAvailable(HttpContext, targetId, ct))
        {
            return;
        }

        using var webSocket = await HttpContext.WebSockets.AcceptWebSocketAsync();

        try
        {
            // One received-audio event is counted in a daily telemetry aggregate before streaming
            // starts, so attempts that later fail are counted too.
            _telemetryService.AggregateMessage(new TelemetryMessage(TelemetryMessageType.StreamingProfileAudioReceived, TelemetryAggregationInterval.Daily, new List<ITelemetryAggregation>()));

            // Unlike send, no session is created here, and the paging service gets the target id
            // directly.
            await _pagingService.ReceiveAudioStreamAsync(targetId, webSocket, true, ct);

            await TryCloseWebSocketAsync(webSocket, WebSocketCloseStatus.NormalClosure, "", ct);
        }
        catch (OperationCanceledException)
        {
            _logger.LogDebug("Audio stream was cancelled by the client.");
            await TryCloseWebSocketAsync(webSocket, WebSocketCloseStatus.NormalClosure, "", CancellationToken.None);
        }
        catch (BffException ex)
        {
            _telemetryService.SendException(TelemetryCategory.Prod, ex);
            _logger.LogError(ex, "Could not upload audio stream when paging.");
        
            await TryCloseWebSocketAsync(webSocket, WebSocketCloseStatus.InternalServerError, ex.Message, CancellationToken.None);
        }
        catch (Exception ex)
        {
            _telemetryService.SendException(TelemetryCategory.Prod, ex);
            _logger.LogError(ex, "Unexpected error when receiving audio stream.");
        
            await TryCloseWebSocketAsync(webSocket, WebSocketCloseStatus.InternalServerError, string.Empty, CancellationToken.None);
        }
    }

    /// <summary>
    /// Tries to close the socket and reports the outcome as a bool instead of throwing; the callers
    /// in this controller ignore the result. A close is only sent when the socket is Open or
    /// CloseReceived; in any other state nothing is sent and the method still returns true.
    /// </summary>
    private async Task<bool> TryCloseWebSocketAsync(WebSocket webSocket, WebSocketCloseStatus closeStatus, string statusDescription, CancellationToken cancellationToken)
    {
        try
        {
            if (webSocket.State is WebSocketState.Open or WebSocketState.CloseReceived)
            {
                await webSocket.CloseAsync(closeStatus, statusDescription, cancellationToken);
            }
            
            return true;
        }
        catch (OperationCanceledException)
        {
            // Cancellation, socket errors and disposal are expected once the peer has gone, so
            // each is logged only at debug level and returns false.
            _logger.LogDebug("WebSocket close operation was canceled, likely already closed by remote party.");
            return false;
        }
        catch (WebSocketException)
        {
            _logger.LogDebug("Failed to close WebSocket gracefully, likely already closed by remote party.");
            return false;
        }
        catch (ObjectDisposedException)
        {
            _logger.LogDebug("WebSocket was already disposed when attempting to close.");
            return false;
        }
        catch (Exception ex)
        {
            // Any other exception is logged as a warning and sent to telemetry, but it is still
            // swallowed so that the caller's catch block can finish.
            _logger.LogWarning(ex, "Unexpected error when closing WebSocket.");
            _telemetryService.SendException(TelemetryCategory.Prod, ex);
            return false;
        }
    }
}
