/*
 * Admin-only endpoint that returns the id of the list-management web page, asking the web page
 * service for the ListManagement page type. It follows the same steps as the other controllers: a
 * permission lookup, then the service call. Cancellation is answered with 200, and other
 * exceptions go to the shared error response.
 */
using Telvonex.Vehicle.Data.Camera;
using Telvonex.Vehicle.Data.Common;
using Telvonex.Vehicle.Data.Communication;
using Telvonex.Vehicle.Data.Telemetry.Model;
using Telvonex.Vehicle.Data.UserPermission.Model;
using Telvonex.Vehicle.Data.WebPage;
using Telvonex.Vehicle.Data.WebPage.Model;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System.Net;

namespace Telvonex.Vehicle.Data.Controllers
{
    [ApiController]
    [Route("api/[controller]")]
    [Authorize(Roles = StringConstants.AdminRole)]
    public class WebPageController : CustomControllerBase
    {
        #region Constructors

        public WebPageController(
            ILogger<WebPageController> logger,
            ILogService logService,
            TelemetryData telemetryData,
            ICameraService cameraService,
            IWebPageService webPageService) : base(
                logger,
                logService,
                telemetryData,
                cameraService)
        {
            this.webPageService = webPageService;
        }

        #endregion
        #region Methods

        [ProducesResponseType((int)HttpStatusCode.OK)]
        [ProducesResponseType((int)HttpStatusCode.NotFound)]
        [ProducesResponseType((int)HttpStatusCode.InternalServerError)]
        [HttpGet("getListManagementWebPageId")]
        public IActionResult GetListManagementWebPageId(CancellationToken ct)
        {
            try
            {
                var user = GetUserPermissions(User);
                if (user == null)
                {
                    logger.LogWarning("GetListManagementWebPageId: invalid user permissions.");
                    return Unauthorized();
                }

                var webPageId = webPageService.GetWebPageId(PageType.ListManagement);
                // A null id from the service becomes 404; any other value is returned in a 200
                // body.
                return webPageId == null ? NotFound() : Ok(webPageId);
            }
            catch (OperationCanceledException)
            {
                logger.LogInformation("GetListManagementWebPageId: Operation canceled.");
                return Ok();
            }
            catch (Exception ex)
            {
                return CreateGenericErrorResponse(ex, nameof(GetListManagementWebPageId));
            }
        }

        #endregion
        #region Data Structures

        /// <summary>
        /// Set once in the constructor and used only to look up the page id.
        /// </summary>
        private readonly IWebPageService webPageService;

        #endregion
    }
}
