/*
 * POST api/Telemetry/event forwards the client's message as Info telemetry and answers 200. If
 * sending throws, the message is logged with the exception and a 400 is returned.
 */
namespace Lannetor.Component.BFF.Telemetry.Controllers;

using Lannetor.Component.BFF.Shared.Models;
using Lannetor.Component.Config.Api.Attributes;
using Lannetor.Component.Telemetry;
using Lannetor.Component.BFF.Telemetry.Models;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;

[ApiController]
[Route("api/[controller]")]
[Authorization("BasePermission")]
public class TelemetryController (
  ITelemetryService telemetryService,
  ILogger<TelemetryController> logger) : ControllerBase
{
  [HttpPost("event")]
  public IActionResult SendTelemetryEventAsync([FromBody] SendTelemetryRequestModel request)
  {
    try
    {
      telemetryService.SendTelemetry(TelemetryCategory.Info, request.Message);
      return Ok();
    }
    catch (Exception ex)
    {
      logger.LogError(ex, "Couldn't send telemetry on user interaction with message: {message}", [request.Message]);

      // Unlike the default, this body sets NotifyUser to false, flagging the failure as one not to
      // show the user.
      var error = new ErrorResponseModel()
      {
        Message = "Couldn't send telemetry on user interaction.",
        NotifyUser = false,
      };
      return this.BadRequest(error);
    }
  }
}
