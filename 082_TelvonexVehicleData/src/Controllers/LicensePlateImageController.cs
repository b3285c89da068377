/*
 * Returns a stored license plate image as a file response, for Admins and Operators only. The
 * route carries an occurrence date and an image id. Both are parsed and passed to the image
 * service. The bytes it returns are sent with the image content type, or 404 is sent when it
 * returns null.
 */
using Telvonex.Vehicle.Data.Camera;
using Telvonex.Vehicle.Data.Common;
using Telvonex.Vehicle.Data.Communication;
using Telvonex.Vehicle.Data.Service.LicensePlate;
using Telvonex.Vehicle.Data.Telemetry.Model;
using Telvonex.Vehicle.Data.UserPermission.Model;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System.Net;

namespace Telvonex.Vehicle.Data.Controllers
{
    [ApiController]
    [Route("api/[controller]")]
    [Authorize(Roles = $"{StringConstants.AdminRole}, {StringConstants.OperatorRole}")]
    public class LicensePlateImageController : CustomControllerBase
    {
        #region Constructors

        public LicensePlateImageController(
            ILogger<LicensePlateImageController> logger,
            ILogService logService,
            TelemetryData telemetryData,
            ICameraService cameraService,
            ILicensePlateImageService licensePlateImageService) : base(
                logger,
                logService,
                telemetryData,
                cameraService)
        {
            this.licensePlateImageService = licensePlateImageService;
        }

        #endregion
        #region Methods

        [ProducesResponseType((int)HttpStatusCode.OK)]
        [ProducesResponseType((int)HttpStatusCode.NotFound)]
        [ProducesResponseType((int)HttpStatusCode.InternalServerError)]
        [HttpGet("{occurrenceDateString}/{imageId}")]
        public async Task<IActionResult> GetLicensePlateImageAsync(string occurrenceDateString, string imageId, CancellationToken ct)
        {
            try
            {
                var user = GetUserPermissions(User);
                if (user == null)
                {
                    logger.LogWarning("GetLicensePlateImageAsync: invalid user permissions.");
                    return Unauthorized();
                }

                // DateTime.TryParse reads the route text using the server's current culture, so
                // the day and month order follows that culture. Text that cannot be parsed gives
                // 400 before the service is called.
                if (!DateTime.TryParse(occurrenceDateString, out DateTime occurrenceDate))
                {
                    logger.LogWarning("GetLicensePlateImageAsync: occurrenceDateString is invalid.");
                    return BadRequest();
                }

                // The image id must parse as a Guid. Any other text gives 400.
                if (!Guid.TryParse(imageId, out Guid ruleId))
                {
                    logger.LogWarning("GetLicensePlateImageAsync: imageId is invalid.");
                    return BadRequest();
                }

                // The Guid and the parsed date are passed to the service together. A null result
                // means no image was found for that pair and becomes 404.
                var imageBytes = await licensePlateImageService.TryGetLicensePlateImageAsync(ruleId, occurrenceDate, ct);
                if (imageBytes == null)
                {
                    return NotFound();
                }

                // File sends the bytes as the response body with the image content type and a 200
                // status.
                return File(imageBytes, StringConstants.ImageFileContentType);
            }
            catch (OperationCanceledException)
            {
                logger.LogInformation("GetLicensePlateImageAsync: Operation canceled.");
                // A canceled request gets 200 with no body, not a file.
                return Ok();
            }
            catch (Exception ex)
            {
                return CreateGenericErrorResponse(ex, nameof(GetLicensePlateImageAsync));
            }
        }

        #endregion
        #region Data Structures

        private readonly ILicensePlateImageService licensePlateImageService;

        #endregion
    }
}
