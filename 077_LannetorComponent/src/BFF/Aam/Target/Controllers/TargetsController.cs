/*
 * Serves GET api/aam/targets behind the "BasePermission" authorization attribute. It passes the
 * withDeviceFolder flag and optional zoneId to the target service and returns the result with 200.
 * An ArgumentException becomes 400 and any other exception 500; both are logged, sent to telemetry
 * and answered with the same localized message.
 */
using Lannetor.Component.BFF.Aam.Target.Services;
using Lannetor.Component.BFF.Shared.Models;
using Lannetor.Component.Config.Api.Attributes;
using Lannetor.Component.Telemetry;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;

namespace Lannetor.Component.BFF.Aam.Target.Controllers;

[ApiController]
[Route("api/aam/[controller]")]
public class TargetsController : ControllerBase
{
    private readonly IBffTargetService _service;
    private readonly IStringLocalizer _localizer;
    private readonly ILogger<TargetsController> _logger;
    private readonly ITelemetryService _telemetryService;

    public TargetsController(IBffTargetService targetService, IStringLocalizer localizer, ILogger<TargetsController> logger, ITelemetryService telemetryService)
    {
        _service = targetService;
        _localizer = localizer;
        _logger = logger;
        _telemetryService = telemetryService;
    }

    [HttpGet]
    [Authorization("BasePermission")]
    public IActionResult GetTargets([FromQuery] bool withDeviceFolder, [FromQuery] string? zoneId = null)
    {
        try
        {
            var response = _service.GetTargets(withDeviceFolder, zoneId);
            return Ok(response);
        }
        catch (ArgumentException argumentExc)
        {
            // The ArgumentException handler must come before the general Exception one, since C#
            // rejects a catch made unreachable by an earlier broader catch.
            _logger.LogError(argumentExc, "Could not fetch targets.");
            _telemetryService.SendException(TelemetryCategory.ServiceApi, argumentExc);
            return BadRequest(new ErrorResponseModel { Message = $"{_localizer["CouldNotRetrieveTargetsFromAAMP"]} {_localizer["ContactTelvonexSupport"]}" });
        }
        catch (Exception exc)
        {
            _logger.LogError(exc, "Unexpected error when fetching targets.");
            _telemetryService.SendException(TelemetryCategory.ServiceApi, exc);
            // The body matches the 400 case, so clients can tell the two failures apart only by
            // status code.
            return StatusCode(StatusCodes.Status500InternalServerError, new ErrorResponseModel { Message = $"{_localizer["CouldNotRetrieveTargetsFromAAMP"]} {_localizer["ContactTelvonexSupport"]}" });
        }
    }
}
