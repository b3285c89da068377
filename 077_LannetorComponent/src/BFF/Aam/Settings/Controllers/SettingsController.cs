/*
 * Serves the connection settings behind the EditViews authorization. GET reads the stored settings
 * and returns them with the password blanked. POST builds a settings DTO from the body and saves
 * it together with the caller's User-Token header. A false result from the save becomes 400. The
 * "ws" route accepts a websocket, hands it to the notification service for as long as that service
 * runs, and then closes it if a close is still possible.
 */
using Lannetor.Component.BFF.Aam.Settings.Models;
using Lannetor.Component.BFF.Aam.Settings.Services;
using Lannetor.Component.BFF.Shared.Models;
using Lannetor.Component.Config.Api.Attributes;
using Lannetor.Component.Telemetry;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;
using System.Net.WebSockets;

namespace Lannetor.Component.BFF.Aam.Settings.Controllers;

[ApiController]
[Route("api/aam/[controller]")]
[Authorization("EditViews")]
public class SettingsController : ControllerBase
{
    /// <summary>
    /// The constructor injects these services once, and the controller holds no other state.
    /// </summary>
    private IBffSettingsService _settingsService;
    private ISettingsNotificationService _settingsNotificationService;
    private IStringLocalizer _localizer;
    private ILogger<SettingsController> _logger;
    private ITelemetryService _telemetryService;

    public SettingsController(IBffSettingsService settingsService, ISettingsNotificationService settingsNotificationService, IStringLocalizer localizer, ILogger<SettingsController> logger, ITelemetryService telemetryService)
    {
        _settingsService = settingsService;
        _settingsNotificationService = settingsNotificationService;
        _localizer = localizer;
        _logger = logger;
        _telemetryService = telemetryService;
    }

    /// <summary>
    /// Get the currently set server settings
    /// </summary>
    /// <response code="200">Ok.</response>
    /// <response code="500">Could not retrieve connection settings.</response>
    [HttpGet]
    public IActionResult GetSettings()
    {
        try
        {
            var dto = _settingsService.GetAamSettings();
            // The password is always returned as an empty string, so this response never carries
            // the stored password; the other fields are copied from the DTO.
            return Ok(new AamSettingsModel
            {
                Url = dto.Url,
                Username = dto.Username,
                Password = string.Empty,
                CertificateThumbprint = dto.CertificateThumbprint,
                AamSiteId = dto.AamSiteId
            });
        }
        catch (Exception exception)
        {
            _logger.LogError(exception, "Unexpected error when fetching settings.");
            _telemetryService.SendException(TelemetryCategory.Backend, exception);
            // Any failure becomes 500 with two localized texts joined by one space, and telemetry
            // is sent.
            return StatusCode(StatusCodes.Status500InternalServerError, new ErrorResponseModel
            {
                Message = $"{_localizer["CouldNotRetrieveConnectionSettings"]} {_localizer["ContactTelvonexSupportIfProblemPersists"]}"
            });
        }
    }

    /// <summary>
    /// Save new server settings
    /// </summary>
    /// <response code="201">Settings created.</response>
    /// <response code="400">Should use edit instead of new settings to reconnect to moved server.</response>
    /// <response code="500">Could not store new connection settings.</response>
    [HttpPost]
    public async Task<IActionResult> SetSettings([FromBody] AamSettingsModel settings, CancellationToken ct = default)
    {
        try
        {
            // Every field is copied one-to-one from the body, including the password, which GET
            // never returns.
            var dto = new Core.Settings.Dto.AamSettingsDto
            {
                Url = settings.Url,
                Password = settings.Password,
                Username = settings.Username,
                CertificateThumbprint = settings.CertificateThumbprint,
                AamSiteId = settings.AamSiteId
            };
            // A missing User-Token header is not rejected; the token value is simply passed on to
            // the service.
            Request.Headers.TryGetValue("User-Token", out var user);
            bool response = await _settingsService.AddAamSettingsAsync(dto, user.ToString(), ct);
            // False means the service declined the save. The localized message tells the user to
            // disconnect before connecting to a different server.
            if (!response)
            {
                return BadRequest(new ErrorResponseModel
                {
                    Message = (string)_localizer["EditShouldOnlyBeUsedToReconnectToMovedServerPleaseDisconnectFirstIfYouWantToConnectToANewServer"]
                });
            }
            // The response has no location and no body.
            return Created();
        }
        catch (Exception exception)
        {
            _logger.LogError(exception, "Unexpected error when adding settings.");
            _telemetryService.SendException(TelemetryCategory.Backend, exception);
            return StatusCode(StatusCodes.Status500InternalServerError, new ErrorResponseModel
            {
                Message = $"{_localizer["ServerCouldNotStoreYourConnectionSettings"]} {_localizer["ContactTelvonexSupport"]}"
            });
        }
    }

    /// <summary>
    /// The attribute repeats the class-level permission, so this route needs the same EditViews
    /// access.
    /// </summary>
    [Route("ws")]
    [Authorization("EditViews")]
    public async Task OpenSettingsWebSocket(CancellationToken ct)
    {
        try
        {
            // Unlike the paging endpoints, a plain HTTP request is rejected here with 400 and a
            // small JSON body written directly as UTF-8 bytes.
            if (!HttpContext.WebSockets.IsWebSocketRequest)
            {
                _logger.LogError($"Unexpectedly called settings ws endpoint without websocket.");
                HttpContext.Response.StatusCode = StatusCodes.Status400BadRequest;
                await HttpContext.Response.BodyWriter.WriteAsync("""{"Message": "Not a websocket request"}"""u8.ToArray(), ct);
                return;
            }
            var socket = await HttpContext.WebSockets.AcceptWebSocketAsync();
            _logger.LogInformation("Settings websocket opened");
            // The socket stays under the notification service's control until this call returns.
            await _settingsNotificationService.HandleWebSocketAsync(socket, ct);
            // The socket is closed only in states where a close handshake can still happen;
            // sockets already Closed or Aborted are left alone.
            if (socket.State is (WebSocketState.Open or
                WebSocketState.CloseSent or
                WebSocketState.CloseReceived))
            {
                // CancellationToken.None lets the close complete even when the request token is
                // already cancelled.
                await socket.CloseAsync(WebSocketCloseStatus.NormalClosure, string.Empty, CancellationToken.None);
                _logger.LogInformation("Settings websocket closed");
            }
        }
        catch (OperationCanceledException)
        {
            // OperationCanceledException also covers TaskCanceledException. Cancellation is
            // treated as the user leaving the page, so it is logged as information and sends no
            // telemetry.
            _logger.LogInformation("User left the settings page.");
        }
        catch (Exception exception)
        {
            // Other errors are only logged and reported, because the socket may already be gone
            // and no response is written.
            _logger.LogError(exception, "Unexpected error in settings websocket");
            _telemetryService.SendException(TelemetryCategory.Backend, exception);
        }
    }
}
