/*
 * Accepts log entries from the front end on POST api/Logging/log and writes them to the server log
 * at the requested level, each under a fixed "Front end …" label. Levels Trace through Critical
 * are logged and answered with 200. None, any other value, or an exception while logging gives a
 * 400 with a localized error body.
 */
namespace Lannetor.Component.BFF.Logging.Controllers;

using Lannetor.Component.BFF.Shared.Models;
using Lannetor.Component.Config.Api.Attributes;
using Lannetor.Component.BFF.Logging.Models;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;

[ApiController]
[Route("api/[controller]")]
[Authorization("BasePermission")]
public class LoggingController(
  IStringLocalizer localizer,
  ILogger<LoggingController> logger) : ControllerBase
{
  [HttpPost("log")]
  public IActionResult AddLog([FromBody] LogRequestModel log)
  {
    try
    {
      // Each line ending in the client text becomes a space, so "a\r\nb" is logged as "a b" and
      // one entry stays on one log line.
      var message = log.LogMessage?.ReplaceLineEndings(" ");
      switch (log.LogLevel)
      {
        case LogLevel.Error:
          logger.LogError("{Label}: {LogMessage}", "Front end error", message);
          break;
        case LogLevel.Information:
          logger.LogInformation("{Label}: {LogMessage}", "Front end information", message);
          break;
        case LogLevel.Trace:
          logger.LogTrace("{Label}: {LogMessage}", "Front end trace", message);
          break;
        case LogLevel.Debug:
          logger.LogDebug("{Label}: {LogMessage}", "Front end debug", message);
          break;
        case LogLevel.Warning:
          logger.LogWarning("{Label}: {LogMessage}", "Front end warning", message);
          break;
        case LogLevel.Critical:
          logger.LogCritical("{Label}: {LogMessage}", "Front end critical", message);
          break;
        case LogLevel.None:
        default:
          // Rejected levels are still recorded at debug, together with the raw level value.
          logger.LogDebug("{Label}: Unexpected log. Level: {LogLevel}\n\tmessage: {LogMessage}", "Front end unknown", log.LogLevel, message);
          var error = new ErrorResponseModel()
          {
            Message = $"{localizer["CouldNotLogUserInteraction"]} " +
                      $"{localizer["ContactTelvonexSupportIfProblemPersists"]}",
          };
          return this.BadRequest(error);
      }
      return this.Ok();
    }
    catch (Exception ex)
    {
      // Any failure while logging returns the same localized body as the rejected-level path.
      logger.LogError(ex, "Could not log incoming message.");
      var error = new ErrorResponseModel()
      {
        Message = $"{localizer["CouldNotLogUserInteraction"]} " +
                  $"{localizer["ContactTelvonexSupportIfProblemPersists"]}",
      };
      return this.BadRequest(error);
    }
  }
}
