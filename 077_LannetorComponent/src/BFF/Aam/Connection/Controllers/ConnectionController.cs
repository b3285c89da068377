/*
 * Serves HTTP endpoints under api/aam/connection to read the configured server URL, validate
 * candidate server settings, connect and disconnect, each gated by an Authorization attribute.
 * Every action calls IBffAamConnectionService. Unexpected exceptions are logged, sent to telemetry
 * and returned as ErrorResponseModel bodies with localized messages. Connect and disconnect also
 * write an audit entry attributed to the User-Token request header, but only after the service
 * call succeeds.
 */
using Lannetor.Component.BFF.Aam.Connection.Models;
using Lannetor.Component.BFF.Aam.Connection.Services;
using Lannetor.Component.BFF.Aam.Settings.Models;
using Lannetor.Component.BFF.Shared.Exceptions;
using Lannetor.Component.BFF.Shared.Models;
using Lannetor.Component.Clients.Util;
using Lannetor.Component.Config.Api.Attributes;
using Lannetor.Component.Core.AcsLogging.AuditLogging.Services;
using Lannetor.Component.Shared.Exceptions;
using Lannetor.Component.Telemetry;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;

namespace Lannetor.Component.BFF.Aam.Connection.Controllers;

[Route("api/aam/[controller]")]
[ApiController]
public class ConnectionController : ControllerBase
{
    private readonly IBffAamConnectionService _connectionService;
    private readonly IAuditLoggingService _auditLoggingService;
    private readonly IStringLocalizer _localizer;
    private readonly ILogger<ConnectionController> _logger;
    private readonly ITelemetryService _telemetryService;

    public ConnectionController(IBffAamConnectionService connectionService, IAuditLoggingService auditLoggingService,
        IStringLocalizer localizer, ILogger<ConnectionController> logger, ITelemetryService telemetryService)
    {
        _connectionService = connectionService;
        _auditLoggingService = auditLoggingService;
        _localizer = localizer;
        _logger = logger;
        _telemetryService = telemetryService;
    }

    /// <summary>
    /// Url is null when no server settings are stored, and the response is still 200 in that case.
    /// Only an exception thrown by the service yields the 400 response.
    /// </summary>
    [HttpGet]
    [Authorization("BasePermission")]
    public IActionResult GetEndpoint()
    {
        try
        {
            var dto = new LanneTorEndpointModel()
            {
                Url = _connectionService.GetLanneTorEndpoint()
            };
            return Ok(dto);
        }
        catch (Exception e)
        {
            _telemetryService.SendException(TelemetryCategory.AAM, e);
            _logger.LogError(e, "Couldn't get endpoint configuration about TELVONEX Audio Manager Pro");
            return BadRequest(new ErrorResponseModel()
            {
                Message = _localizer["CouldNotLocateAAMPServer"]
            });
        }
    }

    /// <summary>
    /// Checks candidate settings in two stages, the certificate first and then the settings
    /// themselves. It stops at the first failure with a 400 whose message comes from the service
    /// and which sets NotifyUser.
    /// </summary>
    [HttpPost("validate")]
    [Authorization("EditViews")]
    public async Task<IActionResult> ValidateSettings([FromBody] AamSettingsModel settings, CancellationToken ct)
    {
        try
        {
            // The URL passes through UriUtility.EnsureHttpsPrefix and is written back onto the
            // incoming model, so both checks below see the adjusted value.
            settings.Url = UriUtility.EnsureHttpsPrefix(settings.Url);
            var validateCertificateResponse = await _connectionService.ValidateAamCertificate(settings, ct);
            if (!validateCertificateResponse.IsValid)
            {
                _telemetryService.SendTelemetry(TelemetryCategory.AAM, validateCertificateResponse.Message);
                _logger.LogInformation("AAM certificate validation failed: {message}", validateCertificateResponse.Message);
                return BadRequest(new ErrorResponseModel
                {
                    Message = validateCertificateResponse.Message,
                    NotifyUser = true
                });
            }
            var validateSettingsResponse = await _connectionService.ValidateAamSettings(settings, ct);
            if (!validateSettingsResponse.IsValid)
            {
                _telemetryService.SendTelemetry(TelemetryCategory.AAM, validateSettingsResponse.Message);
                _logger.LogInformation("AAM settings validation failed: {message}", validateSettingsResponse.Message);
                return BadRequest(new ErrorResponseModel()
                {
                    Message = validateSettingsResponse.Message,
                    NotifyUser = true
                });
            }
            return Ok(new ValidateConnectionResponseModel()
            {
                Success = true
            });
        }
        catch (SslException e)
        {
            // An SslException is not reported as an error. The response is 200 with Success false
            // and the certificate thumbprint carried by the exception.
            return Ok(new ValidateConnectionResponseModel()
            {
                Success = false,
                CertificateThumbprint = e.CertificateThumbprint
            });
        }
        catch (Exception e)
        {
            _telemetryService.SendException(TelemetryCategory.AAM, e);
            _logger.LogError(e, "Unexpected error when trying to validate new TELVONEX Audio Manager Pro server settings.");
            // Any other failure, including a ConnectException from the certificate check, drops
            // the current connection and answers 500. CancellationToken.None keeps the request's
            // token from cancelling this disconnect.
            await _connectionService.DisconnectAsync(CancellationToken.None);
            return StatusCode(500, new ErrorResponseModel
            {
                Message = $"{_localizer["CouldNotConnectToAAMP"]} {_localizer["ContactTelvonexSupport"]}",
                NotifyUser = true
            });
        }
    }

    [HttpPost]
    [Authorization("EditViews")]
    public async Task<IActionResult> ConnectAsync()
    {
        try
        {
            // Takes no body, so the connection call receives no settings from this request.
            await _connectionService.ConnectAsync();
            // A missing User-Token header leaves currentUser empty, so the audit entry is written
            // with an empty user string.
            Request.Headers.TryGetValue("User-Token", out var currentUser);
            await _auditLoggingService.SendAuditLogAsync(currentUser.ToString(), "ConnectedToTelvonexAudioManagerPro");
            return Ok();
        }
        catch (BffException e)
        {
            // This handler receives the ConnectException raised by the service wrapper, and the
            // connection is torn down before answering 400.
            _telemetryService.SendException(TelemetryCategory.AAM, e);
            _logger.LogError(e, "Couldn't connect to TELVONEX Audio Manager Pro.");
            await _connectionService.DisconnectAsync();
            return BadRequest(new ErrorResponseModel
            {
                Message = _localizer["CouldNotConnectToAAMP"]
            });
        }
        catch (Exception e)
        {
            // Any other exception also disconnects, but it answers 500 and appends the support
            // hint to the message.
            _telemetryService.SendException(TelemetryCategory.AAM, e);
            _logger.LogError(e, "Unexpected error when connecting to AAM Pro.");
            await _connectionService.DisconnectAsync();
            return StatusCode(500, new ErrorResponseModel
            {
                Message = $"{_localizer["CouldNotConnectToAAMP"]} {_localizer["ContactTelvonexSupport"]}"
            });
        }
    }

    [HttpDelete]
    [Authorization("EditViews")]
    public async Task<IActionResult> DisconnectAsync()
    {
        try
        {
            // The audit entry is written only after the disconnect completes without throwing.
            await _connectionService.DisconnectAsync();
            Request.Headers.TryGetValue("User-Token", out var currentUser);
            await _auditLoggingService.SendAuditLogAsync(currentUser.ToString(), "DisconnectedTelvonexAudioManagerProServer");
            return Ok();
        }
        catch (Exception e) when (e is BffException or InvalidOperationException or System.Runtime.Serialization.SerializationException)
        {
            // The listed types, including the ConnectException wrapper as a BffException, map to
            // 400, and anything else falls through to the 500 handler below. Both responses carry
            // the support hint.
            _logger.LogError(e, "Couldn't disconnect TELVONEX Audio Manager Pro.");
            _telemetryService.SendException(TelemetryCategory.AAM, e);
            return BadRequest(new ErrorResponseModel
            {
                Message = $"{_localizer["CouldNotDisconnectFromAAMP"]} {_localizer["ContactTelvonexSupport"]}"
            });
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Unexpected error when disconnecting from AAM Pro");
            _telemetryService.SendException(TelemetryCategory.AAM, e);
            return StatusCode(500, new ErrorResponseModel
            {
                Message = $"{_localizer["CouldNotDisconnectFromAAMP"]} {_localizer["ContactTelvonexSupport"]}"
            });
        }
    }
}
