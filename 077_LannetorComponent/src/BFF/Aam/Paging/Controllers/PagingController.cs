/*
 * Serves the paging audio endpoints. A POST asks the paging service for a session over the
 * requested targets and returns its ID. The client then opens a websocket on either "{sessionId}"
 * for one-way audio or "{sessionId}/ws" for two-way audio. Each websocket handler starts an audit
 * entry, hands the socket to the paging service until the stream ends, closes the socket and
 * writes a matching stop entry with the same target names. Failures become localized error bodies
 * or websocket close reasons, and telemetry is sent for backend and unexpected errors but not for
 * cancellations.
 */
using Lannetor.Component.BFF.Aam.Paging.Exceptions;
using Lannetor.Component.BFF.Aam.Paging.Models;
using Lannetor.Component.BFF.Shared.Exceptions;
using Lannetor.Component.BFF.Shared.Models;
using Lannetor.Component.BFF.Shared.Services;
using Lannetor.Component.BFF.Shared.Utils;
using Lannetor.Component.Config.Api.Attributes;
using Lannetor.Component.Core.AcsLogging.AuditLogging.Services;
using Lannetor.Component.Core.Target.Exceptions;
using Lannetor.Component.Core.Target.Services;
using Lannetor.Component.Telemetry;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;
using System.Net.WebSockets;

namespace Lannetor.Component.BFF.Aam.Paging.Controllers;

[ApiController]
[Route("api/aam/[controller]")]
[Authorization("BasePermission")]
public class PagingController : ControllerBase
{
    /// <summary>
    /// The constructor sets these injected services once, and the controller keeps no other state
    /// between requests.
    /// </summary>
    private IWebSocketRequestHandler _webSocketRequestHandler;
    private IPagingService _pagingService;
    private IStringLocalizer _localizer;
    private ILogger<PagingController> _logger;
    private ITelemetryService _telemetryService;
    private IAuditLoggingService _auditLoggingService;
    private ITargetService _targetService;

    public PagingController(IWebSocketRequestHandler webSocketRequestHandler, IPagingService pagingService, IStringLocalizer localizer, ILogger<PagingController> logger, ITelemetryService telemetryService, IAuditLoggingService auditLoggingService, ITargetService targetService)
    {
        _webSocketRequestHandler = webSocketRequestHandler;
        _pagingService = pagingService;
        _localizer = localizer;
        _logger = logger;
        _telemetryService = telemetryService;
        _auditLoggingService = auditLoggingService;
        _targetService = targetService;
    }

    /// <summary>
    /// Start paging.
    /// </summary>
    /// <response code="201">Duplex audio session created.</response>
    /// <response code="500">Could not open duplex audio to hardware.</response>
    [HttpPost]
    public async Task<IActionResult> CreateAudioSessionAsync([FromBody] CreatePagingSessionRequestModel pagingSessionRequestData, CancellationToken ct)
    {
        try
        {
            // The returned session ID is the key that the websocket endpoints later use, both to
            // stream audio and to look up the session's targets.
            string sessionId = await _pagingService.CreateSessionAsync(pagingSessionRequestData.Targets, ct, pagingSessionRequestData.DuplexDevice);
            _logger.LogInformation("Created an audio session with id {sessionId}", sessionId);
            // The session ID is passed as the location, and it is repeated in the body so the
            // client can build the websocket URL.
            return Created(sessionId, new CreatePagingSessionResponseModel
            {
                SessionId = sessionId,
            });
        }
        catch (PagingException ex) when (ex.InnerException is DeviceInputException)
        {
            // The filter matches only a PagingException that wraps a DeviceInputException. It must
            // stay above the BffException catch, because PagingException derives from BffException
            // and the broader catch would take it first. This case sends no telemetry.
            _logger.LogError(ex, "Could not create audio session due to microphone was disabled in the device.");
            return BadRequest(new ErrorResponseModel
            {
                Message = (string)_localizer["DeviceMicrophoneInputIsDisabled"]
            });
        }
        catch (BffException ex)
        {
            // Any other backend failure is reported to telemetry and answered with 400 and a
            // generic localized message.
            _logger.LogError(ex, "Could not create audio session.");
            _telemetryService.SendException(TelemetryCategory.Backend, ex);
            return BadRequest(new ErrorResponseModel
            {
                Message = (string)_localizer["CouldNotOpenPagingSessionToAAMP"]
            });
        }
        catch (TaskCanceledException ex)
        {
            // A cancelled request also gets 400 with the same message, but it is logged only as a
            // warning and sends no telemetry.
            _logger.LogWarning(ex, "Creating audio session request was cancelled.");
            return BadRequest(new ErrorResponseModel
            {
                Message = (string)_localizer["CouldNotOpenPagingSessionToAAMP"]
            });
        }
        catch (Exception ex)
        {
            _telemetryService.SendException(TelemetryCategory.Backend, ex);
            _logger.LogError(ex, "Unexpected error when creating audio session.");
            // Unexpected errors get 500, with two localized texts joined by one space.
            return StatusCode(StatusCodes.Status500InternalServerError, new ErrorResponseModel
            {
                Message = $"{_localizer["CouldNotOpenPagingSessionToAAMP"]} {_localizer["ContactTelvonexSupport"]}"
            });
        }
    }

    /// <summary>
    /// Pending audio chunk(s) to send in websocket after session has been created.
    /// </summary>
    /// <response code="101">Streaming audio to selected devices.</response>
    /// <response code="500">Could not send audio.</response>
    [Route("{sessionId}")]
    public async Task UploadAsync(string sessionId, CancellationToken ct)
    {
        // Requests that are not websocket requests are handed to the shared handler, and no socket
        // is accepted for them.
        if (!HttpContext.WebSockets.IsWebSocketRequest)
        {
            await _webSocketRequestHandler.HandleNonWebsocketRequest(HttpContext, ct);
            return;
        }

        _logger.LogInformation("Starting paging with session ID {sessionId}", sessionId);

        // The using block disposes the socket on every path, including after a catch block has
        // closed it.
        using (var webSocket = await HttpContext.WebSockets.AcceptWebSocketAsync())
        {
            try
            {
                // The result of TryGetValue is ignored, so a missing User-Token header does not
                // stop paging; the token is only passed on to the audit log.
                HttpContext.Request.Headers.TryGetValue("User-Token", out var usertoken);
                // The start audit task is not awaited here, so the target lookup and audit write
                // run while audio is piped.
                var logStartPagingTask = LogStartedPaging(sessionId, usertoken.ToString(), "StartedSpeakingToX", "Started speaking to target(s)");
                // This call returns only when the audio stream ends.
                await _pagingService.PipeAudioStreamAsync(sessionId, webSocket, false, ct);
                // The socket is closed before the audit tasks are awaited, so the client does not
                // wait on logging.
                await webSocket.CloseAsync(WebSocketCloseStatus.NormalClosure, "", ct);
                var targetNames = await logStartPagingTask;
                // The stop entry reuses the names resolved for the start entry, so both entries
                // name the same targets.
                await LogStoppedPagingAsync(targetNames, usertoken.ToString(), "StoppedSpeakingToX", "Stopped speaking to target(s)");
            }
            catch (BffException ex)
            {
                _telemetryService.SendException(TelemetryCategory.Backend, ex);
                _logger.LogError(ex, "Could not upload audio stream when paging.");
                // The localized text becomes the close reason the client receives, with status
                // InternalServerError.
                await webSocket.CloseAsync(WebSocketCloseStatus.InternalServerError, (string)_localizer["CouldNotStartPaging"], ct);
            }
            catch (TaskCanceledException)
            {
                _logger.LogWarning("Upload was cancelled by token.");
                // Cancellation ends the socket with NormalClosure, and the reason asks the client
                // to try again.
                await webSocket.CloseAsync(WebSocketCloseStatus.NormalClosure, (string)_localizer["RequestWasInterruptedByTheClientTryAgain"], ct);
            }
            catch (Exception ex)
            {
                _telemetryService.SendException(TelemetryCategory.Backend, ex);
                _logger.LogError(ex, "Unexpected error when uploading audio stream during paging.");
                // Unexpected errors append a second localized text to the close reason, joined by
                // one space.
                await webSocket.CloseAsync(WebSocketCloseStatus.InternalServerError, $"{_localizer["CouldNotStartPaging"]} {_localizer["ContactTelvonexSupport"]}", ct);
            }
        }
    }

    /// <summary>
    /// Pending audio chunk(s) to stream and response will be returned when session ID requested those targets.
    /// </summary>
    /// <response code="101">Streaming audio to selected device.</response>
    /// <response code="500">Could not send audio or retrieve data.</response>
    [Route("{sessionId}/ws")]
    public async Task SendReceiveAudioStream(string sessionId, CancellationToken ct)
    {
        // This handler follows the same flow as UploadAsync, but it calls the two-way streaming
        // method and uses the call audit keys.
        if (!HttpContext.WebSockets.IsWebSocketRequest)
        {
            await _webSocketRequestHandler.HandleNonWebsocketRequest(HttpContext, ct);
            return;
        }

        _logger.LogInformation("Starting two way paging with session ID {SessionId}", sessionId);

        using (var webSocket = await HttpContext.WebSockets.AcceptWebSocketAsync())
        {
            try
            {
                HttpContext.Request.Headers.TryGetValue("User-Token", out var usertoken);
                var logStartPagingTask = LogStartedPaging(sessionId, usertoken.ToString(), "StartedCallToX", "Started call to device");
                // This call returns when the two-way exchange ends, and the socket is closed only
                // after that.
                await _pagingService.SendReceiveAudioStreamAsync(sessionId, webSocket, false, ct);
                await webSocket.CloseAsync(WebSocketCloseStatus.NormalClosure, "", ct);
                var targetNames = await logStartPagingTask;
                await LogStoppedPagingAsync(targetNames, usertoken.ToString(), "StoppedCallToX", "Stopped call to device");
            }
            catch (BffException ex)
            {
                _telemetryService.SendException(TelemetryCategory.Backend, ex);
                _logger.LogError(ex, "Could not receive and upload audio stream when paging.");
                await webSocket.CloseAsync(WebSocketCloseStatus.InternalServerError, (string)_localizer["CouldNotStartPaging"], ct);
            }
            catch (TaskCanceledException)
            {
                _logger.LogWarning("Two way paging was cancelled by token.");
                await webSocket.CloseAsync(WebSocketCloseStatus.NormalClosure, (string)_localizer["RequestWasInterruptedByTheClientTryAgain"], ct);
            }
            catch (Exception ex)
            {
                _telemetryService.SendException(TelemetryCategory.Backend, ex);
                _logger.LogError(ex, "Unexpected error when two way paging.");
                await webSocket.CloseAsync(WebSocketCloseStatus.InternalServerError, $"{_localizer["CouldNotStartPaging"]} {_localizer["ContactTelvonexSupport"]}", ct);
            }
        }
    }
    
    /// <summary>
    /// Looks up the session's target IDs and turns them into display names. It then writes one
    /// audit entry with the names joined into a single format argument, for example "Lobby, Gate
    /// 2", and returns the names for the stop entry.
    /// </summary>
    private async Task<List<string>> LogStartedPaging(string sessionId, string userToken, string resourceKey, string telemetryMessage)
    {
        var targetIds = _pagingService.GetTargetIds(sessionId);
        // The boolean result is discarded, so the audit entry is written with whatever names the
        // out parameter holds.
        _ = _targetService.TryGetTargetNamesInServerCultureOrDefault(targetIds, out var targetNames);
        await _auditLoggingService.SendAuditLogAsync(userToken, resourceKey, telemetryMessage, new object[] { string.Join(", ", targetNames) });
        return targetNames;
    }

    /// <summary>
    /// Does no lookup of its own; it relies on the names that LogStartedPaging returned.
    /// </summary>
    private async Task LogStoppedPagingAsync(List<string> targetNames, string usertoken, string resourceKey, string telemetryMessage)
    {
        await _auditLoggingService.SendAuditLogAsync(usertoken, resourceKey, telemetryMessage, new object[] { string.Join(", ", targetNames) });
    }
}
