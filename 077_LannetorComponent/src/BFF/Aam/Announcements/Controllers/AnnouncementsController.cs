/*
 * Exposes HTTP endpoints under api/aam/Announcements that list announcements and folders, start
 * playing announcements on targets, and stop a playing session. Each action hands the work to the
 * announcement service. Play and stop then look up audio file names and target names and send an
 * audit entry that carries the caller's User-Token header. Exceptions are mapped by type: service
 * errors and cancellations return 400 with a localized message, and anything else goes to
 * telemetry and returns 500 with a support hint appended.
 */
using Lannetor.Component.BFF.Aam.Announcements.Models;
using Lannetor.Component.BFF.Aam.Announcements.Services;
using Lannetor.Component.BFF.Shared.Models;
using Lannetor.Component.Config.Api.Attributes;
using Lannetor.Component.Core.AcsLogging.AuditLogging.Services;
using Lannetor.Component.Core.AudioFiles.Dto;
using Lannetor.Component.Core.Target.Services;
using Lannetor.Component.Telemetry;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;

namespace Lannetor.Component.BFF.Aam.Announcements.Controllers;

[ApiController]
[Route("api/aam/[controller]")]
[Authorization("BasePermission")]
public class AnnouncementsController : ControllerBase
{
    /// <summary>
    /// Every dependency arrives through the constructor and is only read afterwards.
    /// </summary>
    private readonly IAnnouncementsService _announcementService;
    private readonly IStringLocalizer _localizer;
    private readonly ILogger<AnnouncementsController> _logger;
    private readonly ITelemetryService _telemetryService;
    private readonly IAuditLoggingService _auditLoggingService;
    private readonly ITargetService _targetService;

    public AnnouncementsController(
        IAnnouncementsService announcementService,
        IStringLocalizer localizer,
        ILogger<AnnouncementsController> logger,
        ITelemetryService telemetryService,
        IAuditLoggingService auditLoggingService,
        ITargetService targetService
    )
    {
        _announcementService = announcementService;
        _localizer = localizer;
        _logger = logger;
        _telemetryService = telemetryService;
        _auditLoggingService = auditLoggingService;
        _targetService = targetService;
    }

    /// <summary>
    /// Both lists are built into one response, so an exception from either service call fails the
    /// whole request and no partial model is returned.
    /// </summary>
    [HttpGet]
    public IActionResult GetAnnouncements()
    {
        try
        {
            var model = new GetAnnouncementResponseModel
            {
                Announcements = _announcementService.GetAnnouncements(),
                AnnouncementFolders = _announcementService.GetAnnouncementFolders()
            };

            return Ok(model);
        }
        catch (TaskCanceledException ex)
        {
            // A cancellation is logged only as a warning, is not sent to telemetry, and returns
            // 400.
            _logger.LogWarning(ex, "GetAnnouncementsAsync endpoint was cancelled by token.");
            return BadRequest(new ErrorResponseModel
            {
                Message = _localizer["CouldNotGetAnnouncementsFromAAMP"]
            });
        }
        catch (Exception ex)
        {
            // Any other failure is reported to telemetry and returns 500.
            _telemetryService.SendException(TelemetryCategory.User, ex);
            _logger.LogError(ex, "Unexpected error");
            return StatusCode(500, new ErrorResponseModel
            {
                Message = $"{_localizer["CouldNotGetAnnouncementsFromAAMP"]} {_localizer["ContactTelvonexSupport"]}"
            });
        }
    }

    [HttpPost]
    public async Task<IActionResult> PlayAnnouncementsAsync(
        [FromBody] PlayAnnouncementsModel announcement,
        CancellationToken ct
    )
    {
        try
        {
            // Playback starts first. The session id it returns is the value the client later
            // passes to the DELETE route to stop it.
            var sessionId = await _announcementService.PlayAnnouncementsAsync(announcement, ct);
            try
            {
                // Both lookups deliver their results through out lists, and their return values
                // are ignored.
                _announcementService.TryGetAudioFilesAsync(announcement.FileIds, out List<AudioFileDto>? files);
                _targetService.TryGetTargetNamesInServerCultureOrDefault(announcement.Targets, out List<string>? targetNames);
                // The return value of TryGetValue is ignored, so a request without the header
                // still reaches the audit call.
                Request.Headers.TryGetValue("User-Token", out var token);
                // The message key takes two arguments: file names and target names, each joined
                // with a comma and a space. For example, files Alarm and Exit on targets Hall and
                // Lobby give "Alarm, Exit" and "Hall, Lobby". CancellationToken.None keeps the
                // audit write from being cancelled along with the request.
                await _auditLoggingService.SendAuditLogAsync(
                    token.ToString(),
                    "StartedPlayingAnnouncementXOnY",
                    "Started playing announcement on target(s)",
                    new object[] { string.Join(", ", files!.Select(file => file.Name)), string.Join(", ", targetNames!) },
                    CancellationToken.None);
            }
            catch (Exception ex)
            {
                // Playback is already running, so the session id is still returned.
                _telemetryService.SendException(TelemetryCategory.User, ex);
                _logger.LogError(ex, "Could not write audit entry for started announcement.");
            }

            return Ok(new AnnouncementSessionModel { SessionId = sessionId });
        }
        catch (Shared.Exceptions.BffException ex)
        {
            // The order of the catches matters. BffException, including its subclass
            // AnnouncementException, is handled here as 400 before the generic handler can turn it
            // into 500.
            _telemetryService.SendException(TelemetryCategory.User, ex);
            _logger.LogError(ex, "Couldn't play announcement.");
            return BadRequest(new ErrorResponseModel
            {
                Message = _localizer["CouldNotPlayAudioFile"]
            });
        }
        catch (TaskCanceledException ex)
        {
            // A cancelled play request gets the same 400 message as a service failure but skips
            // telemetry.
            _logger.LogWarning(ex, "PlayAnnouncementsAsync endpoint was cancelled by token.");
            return BadRequest(new ErrorResponseModel
            {
                Message = _localizer["CouldNotPlayAudioFile"]
            });
        }
        catch (Exception ex)
        {
            _telemetryService.SendException(TelemetryCategory.User, ex);
            _logger.LogError(ex, "Unexpected error playing announcement");
            return StatusCode(500, new ErrorResponseModel
            {
                Message = $"{_localizer["CouldNotPlayAudioFile"]} {_localizer["ContactTelvonexSupport"]}"
            });
        }
    }

    /// <summary>
    /// The session id comes from the route and the announcement id from the query string. The
    /// announcement id is used only to look up the file name for the audit entry.
    /// </summary>
    [HttpDelete("{audioSessionId}")]
    public async Task<IActionResult> StopAnnouncementAsync([FromRoute] string audioSessionId, [FromQuery] string announcementId, CancellationToken ct)
    {
        try
        {
            // The session's target ids are fetched before the stop is sent, and the audit entry
            // names targets from that list.
            var targetIds = _announcementService.GetTargetIds(audioSessionId);
            await _announcementService.StopAnnouncementAsync(audioSessionId, ct);
            // The single announcement id is wrapped in a one-element list to fit the file lookup.
            _announcementService.TryGetAudioFilesAsync(new List<string>(1) { announcementId }, out List<AudioFileDto>? files);
            _targetService.TryGetTargetNamesInServerCultureOrDefault(targetIds, out List<string>? targetNames);
            Request.Headers.TryGetValue("User-Token", out var token);
            // The audit step has no separate try here, so an exception from the lookups or the
            // audit call reaches the handlers below after the stop has already been awaited.
            await _auditLoggingService.SendAuditLogAsync(
                token.ToString(),
                "StoppedPlayingAnnouncementXOnY",
                "Stopped playing announcement on target(s)",
                new object[] { string.Join(", ", files!.Select(file => file.Name)), string.Join(", ", targetNames!) },
                CancellationToken.None);

            // A successful stop returns 204 with no body.
            return NoContent();
        }
        catch (Shared.Exceptions.BffException ex)
        {
            _telemetryService.SendException(TelemetryCategory.User, ex);
            _logger.LogError(ex, "Could not stop announcement from playing.");
            return BadRequest(new ErrorResponseModel
            {
                Message = _localizer["CouldNotStopOngoingPlayFile"]
            });
        }
        catch (TaskCanceledException ex)
        {
            _logger.LogWarning(ex, "Task was cancelled via the Cancellation token.");
            return BadRequest(new ErrorResponseModel
            {
                Message = _localizer["CouldNotStopOngoingPlayFile"]
            });
        }
        catch (Exception ex)
        {
            _telemetryService.SendException(TelemetryCategory.User, ex);
            _logger.LogError(ex, "Unexpected error");
            // The 500 path adds a different localized support hint than the other two actions.
            return StatusCode(500, new ErrorResponseModel
            {
                Message = $"{_localizer["CouldNotStopOngoingPlayFile"]} {_localizer["ContactTelvonexSupportIfProblemPersists"]}"
            });
        }
    }
}
