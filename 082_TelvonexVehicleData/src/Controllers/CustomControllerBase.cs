using System.Collections.Immutable;
using System.Net;
using System.Security.Claims;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using Telvonex.Vehicle.Data.Camera;
using Telvonex.Vehicle.Data.Common;
using Telvonex.Vehicle.Data.Common.Model;
using Telvonex.Vehicle.Data.Communication;
using Telvonex.Vehicle.Data.Handler;
using Telvonex.Vehicle.Data.Telemetry;
using Telvonex.Vehicle.Data.Telemetry.Model;
using Telvonex.Vehicle.Data.UserPermission.Model;

namespace Telvonex.Vehicle.Data.Controllers
{
    /// <summary>
    /// What every controller shares: the signed-in user's permissions (put into claims by
    /// AcsAuthenticationHandler), device checks, audit entries and error answers.
    /// </summary>
    public abstract class CustomControllerBase : ControllerBase
    {
        protected readonly ILogger logger;
        protected readonly ILogService logService;
        protected readonly TelemetryData telemetryData;
        protected readonly ICameraService cameraService;

        protected CustomControllerBase(ILogger logger, ILogService logService, TelemetryData telemetryData, ICameraService cameraService)
        {
            this.logger = logger;
            this.logService = logService;
            this.telemetryData = telemetryData;
            this.cameraService = cameraService;
        }

        protected static UserPermissions? GetUserPermissions(ClaimsPrincipal user)
        {
            var permissionsJson = user.FindFirst(AcsAuthenticationHandler.UserPermissionsClaimType)?.Value;
            return string.IsNullOrEmpty(permissionsJson) ? null : JsonConvert.DeserializeObject<UserPermissions>(permissionsJson);
        }

        /// <summary>
        /// True when every device id belongs to a camera the user may access.
        /// </summary>
        protected async Task<bool> DevicesAreVerifiedAsync(UserPermissions user, IImmutableList<string>? deviceIds, CancellationToken ct)
        {
            var permittedDeviceIds = (await cameraService.GetCamerasUserHasPermissionsForAsync(user, ct)).Select(c => c.DeviceIdDto.Id).ToHashSet();
            return deviceIds?.All(permittedDeviceIds.Contains) ?? true;
        }

        protected Task AddAuditLogAsync(string message, CancellationToken ct)
        {
            return logService.AddAuditLogAsync(message, User.FindFirst(AcsAuthenticationHandler.UserTokenClaimType)?.Value ?? string.Empty, ct);
        }

        /// <summary>
        /// A failed result answers 400 with the failures' code and message.
        /// </summary>
        protected bool TryGenerateErrorResponse(IEnumerable<Result> results, out IActionResult errorResponse)
        {
            var failures = results.Where(r => r.IsFailure).Select(r => r.Error).ToList();
            errorResponse = failures.Count == 0 ? Ok() : BadRequest(failures);
            return failures.Count > 0;
        }

        protected IActionResult CreateGenericErrorResponse(Exception exception, string operation)
        {
            logger.LogError(exception, "{Operation} failed.", operation);
            telemetryData.AddOrUpdateTelemetryErrors(exception.Message, exception.StackTrace);
            return StatusCode((int)HttpStatusCode.InternalServerError, string.Format(StringConstants.GenericErrorMessage, operation));
        }
    }
}
