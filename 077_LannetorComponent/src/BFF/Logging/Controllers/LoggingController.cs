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
      switch (log.LogLevel)
      {
        case LogLevel.Error:
          logger.LogError(log.LogMessage, "Front end error");
          break;
        case LogLevel.Information:
          logger.LogInformation(log.LogMessage, "Front end information");
          break;
        case LogLevel.Trace:
          logger.LogTrace(log.LogMessage, "Front end trace");
          break;
        case LogLevel.Debug:
          logger.LogDebug(log.LogMessage, "Front end debug");
          break;
        case LogLevel.Warning:
          logger.LogWarning(log.LogMessage, "Front end warning");
          break;
        case LogLevel.Critical:
          logger.LogCritical(log.LogMessage, "Front end critical");
          break;
        // None and any undefined level end here and get a 400.
        case LogLevel.None:
        default:
          logger.LogDebug($"Unexpected log. Level: {log.LogLevel}\n\tmessage: {log.LogMessage}", "Front end unknown");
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
