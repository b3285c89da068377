/*
 * Exposes HTTP endpoints to list, create, delete and update device groups, and to report whether
 * the caller may edit them. Actions first resolve the caller's permissions with GetUserPermissions
 * and return 401 when none are found. They then validate the request body into ModelState. Before
 * calling the group service, they check that the caller's permitted groups and devices cover the
 * request. Successful changes are written to the audit log after the service call. Cancellation is
 * answered with 200, and other exceptions go to CreateGenericErrorResponse.
 */
using Telvonex.Vehicle.Data.Camera;
using Telvonex.Vehicle.Data.Common;
using Telvonex.Vehicle.Data.Communication;
using Telvonex.Vehicle.Data.Group;
using Telvonex.Vehicle.Data.Group.Model;
using Telvonex.Vehicle.Data.Telemetry.Model;
using Telvonex.Vehicle.Data.UserPermission.Model;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System.Collections.Immutable;
using System.Net;

namespace Telvonex.Vehicle.Data.Controllers
{
    /// <summary>
    /// ASP.NET Core requires this attribute and any attribute on an action to be satisfied
    /// together. An action also marked for the Admin role is therefore reachable only by Admins,
    /// even though Viewers pass this one.
    /// </summary>
    [ApiController]
    [Authorize(Roles = "Admin, Operator, Viewer")]
    [Route("api/[controller]")]
    public class GroupController : CustomControllerBase
    {
        #region Constructors

        /// <summary>
        /// The logging, telemetry and camera dependencies go to the base controller; only the group
        /// service is kept here.
        /// </summary>
        public GroupController(
            ILogger<GroupController> logger,
            ILogService logService,
            TelemetryData telemetryData,
            IGroupService groupService,
            ICameraService cameraService) : base(
                logger,
                logService,
                telemetryData,
                cameraService)
        {
            this.groupService = groupService;
        }

        #endregion
        #region Methods

        [ProducesResponseType((int)HttpStatusCode.OK)]
        [ProducesResponseType((int)HttpStatusCode.NoContent)]
        [ProducesResponseType((int)HttpStatusCode.Unauthorized)]
        [ProducesResponseType((int)HttpStatusCode.InternalServerError)]
        [HttpGet]
        public async Task<IActionResult> GetGroupsAsync(CancellationToken ct)
        {
            try
            {
                var user = GetUserPermissions(User);
                if (user == null)
                {
                    logger.LogWarning("GetGroupsAsync: user permissions could not be determined.");
                    return Unauthorized();
                }

                var permittedGroups = await groupService.GetPermittedGroupsAsync(user, ct);
                return permittedGroups == null ? NoContent() : Ok(permittedGroups);
            }
            catch (OperationCanceledException)
            {
                logger.LogInformation("GetGroupsAsync: Operation canceled.");
                // A canceled request ends with 200 and no body, not an error status.
                return Ok();
            }
            catch (Exception ex)
            {
                return CreateGenericErrorResponse(ex, nameof(GetGroupsAsync));
            }
        }

        [Authorize(Roles = StringConstants.AdminRole)]
        [ProducesResponseType((int)HttpStatusCode.OK)]
        [ProducesResponseType((int)HttpStatusCode.BadRequest)]
        [ProducesResponseType((int)HttpStatusCode.Unauthorized)]
        [ProducesResponseType((int)HttpStatusCode.InternalServerError)]
        [HttpPut("createGroup")]
        public async Task<IActionResult> CreateGroupAsync([FromBody] GroupModel group, CancellationToken ct)
        {
            try
            {
                var user = GetUserPermissions(User);
                if (user == null)
                {
                    logger.LogWarning("CreateGroupAsync: user permissions could not be determined.");
                    return Unauthorized();
                }

                if (!user.CanManageCameras)
                {
                    logger.LogWarning("CreateGroupAsync: user does not have permission to manage cameras.");
                    return Unauthorized();
                }

                // Both null checks add their errors before the single validity test, so one 400
                // lists every problem. For example, a null body produces errors under "GroupModel"
                // and "Devices".
                if (group == null)
                {
                    ModelState.AddModelError("GroupModel", "Group model cannot be null.");
                }

                if (group?.Devices == null || !group.Devices.Any())
                {
                    ModelState.AddModelError(nameof(GroupModel.Devices), "Group must contain at least one device.");
                }

                // Testing group == null again lets the code below use group without null checks.
                if (!ModelState.IsValid || group == null)
                {
                    return BadRequest(ModelState);
                }

                // Device ids are collected so DevicesAreVerifiedAsync can confirm the caller has
                // rights to every device before anything is written. A single device the caller
                // lacks rights to rejects the whole request with 401.
                var deviceGuids = group.Devices?.Select(d => d.DeviceId).ToImmutableList();
                var devicesAreVerified = await DevicesAreVerifiedAsync(user, deviceGuids, ct);
                if (!devicesAreVerified)
                {
                    logger.LogWarning("CreateGroupAsync: user does not have permissions for all devices.");
                    return Unauthorized();
                }

                var createdGroupResponseModel = await groupService.CreateGroupAsync(group, ct);
                // If the service results describe a failure, the response built from them is
                // returned as is, and no audit entry is written.
                if (TryGenerateErrorResponse(createdGroupResponseModel.Results, out IActionResult errorResponse))
                {
                    return errorResponse;
                }

                // The audit entry is written only after a successful create. Cancellation here
                // still returns 200, even though the group already exists.
                await AddAuditLogAsync(LogMessages.AuditLogGroupCreated, ct);
                // Only the new group's id is returned, not the whole model.
                return Ok(createdGroupResponseModel.ResponseData.Id);
            }
            catch (OperationCanceledException)
            {
                logger.LogInformation("CreateGroupAsync: Operation canceled.");
                return Ok();
            }
            catch (Exception ex)
            {
                return CreateGenericErrorResponse(ex, nameof(CreateGroupAsync));
            }
        }

        [Authorize(Roles = StringConstants.AdminRole)]
        [ProducesResponseType((int)HttpStatusCode.OK)]
        [ProducesResponseType((int)HttpStatusCode.BadRequest)]
        [ProducesResponseType((int)HttpStatusCode.Unauthorized)]
        [ProducesResponseType((int)HttpStatusCode.InternalServerError)]
        [HttpPut("deleteGroups")]
        public async Task<IActionResult> DeleteGroupsAsync([FromBody] IEnumerable<GroupModel> groups, CancellationToken ct)
        {
            try
            {
                var user = GetUserPermissions(User);
                if (user == null)
                {
                    logger.LogWarning("DeleteGroupsAsync: user permissions could not be determined.");
                    return Unauthorized();
                }

                if (!user.CanManageCameras)
                {
                    logger.LogWarning("DeleteGroupsAsync: user does not have permission to manage cameras.");
                    return Unauthorized();
                }


                // The list is materialized once, so the Any and All checks and the service call
                // all see the same items without enumerating the body again.
                var groupModels = groups?.ToList();
                if (groupModels == null || !groupModels.Any())
                {
                    ModelState.AddModelError("Groups", "At least one group must be provided for deletion.");
                }

                // An empty array adds an error and a null body leaves groupModels null. Either
                // case returns 400.
                if (!ModelState.IsValid || groupModels == null)
                {
                    return BadRequest(ModelState);
                }

                var permittedGroups = await groupService.GetPermittedGroupsAsync(user, ct);
                // Matching is by Id only. For example, asking to delete groups A and B when only A
                // is permitted returns 401, and nothing is deleted.
                if (!groupModels.All(g => permittedGroups.Any(pg => pg.Id == g.Id)))
                {
                    logger.LogWarning("DeleteGroupsAsync: user does not have permissions for all groups.");
                    return Unauthorized();
                }

                var deletedGroups = await groupService.DeleteGroupsAsync(groupModels, ct);
                // A null result returns 400 with the current ModelState, which holds no errors at
                // this point.
                if (deletedGroups == null)
                {
                    return BadRequest(ModelState);
                }

                // One audit entry is written for each group the service reports as deleted, and
                // all entries are started together. Task.WhenAll waits for every entry and
                // rethrows if any of them fails. The order of the entries is not fixed.
                await Task.WhenAll(deletedGroups.Select(group => AddAuditLogAsync(LogMessages.AuditLogGroupDeleted(group.Name), ct)));

                // The body is the service's list of deleted groups, not the request body.
                return Ok(deletedGroups);
            }
            catch (OperationCanceledException)
            {
                logger.LogInformation("DeleteGroupsAsync: Operation canceled.");
                return Ok();
            }
            catch (Exception ex)
            {
                return CreateGenericErrorResponse(ex, nameof(DeleteGroupsAsync));
            }
        }

        [Authorize(Roles = StringConstants.AdminRole)]
        [ProducesResponseType((int)HttpStatusCode.OK)]
        [ProducesResponseType((int)HttpStatusCode.BadRequest)]
        [ProducesResponseType((int)HttpStatusCode.Unauthorized)]
        [ProducesResponseType((int)HttpStatusCode.InternalServerError)]
        [HttpPut("updateGroup")]
        public async Task<IActionResult> UpdateGroupAsync([FromBody] GroupModel group, CancellationToken ct)
        {
            try
            {
                var user = GetUserPermissions(User);
                if (user == null)
                {
                    logger.LogWarning("UpdateGroupAsync: user permissions could not be determined.");
                    return Unauthorized();
                }

                if (!user.CanManageCameras)
                {
                    logger.LogWarning("UpdateGroupAsync: user does not have permission to manage cameras.");
                    return Unauthorized();
                }

                if (group == null)
                {
                    ModelState.AddModelError("Group", "Group cannot be null.");
                }

                if (!ModelState.IsValid || group == null)
                {
                    return BadRequest(ModelState);
                }

                var permittedGroups = await groupService.GetPermittedGroupsAsync(user, ct);
                // The group's Id must match one of the caller's permitted groups. Otherwise the
                // request is refused with 401 before any device is looked at.
                if (!permittedGroups.Contains(g => g.Id == group.Id))
                {
                    logger.LogWarning("UpdateGroupAsync: user does not have permissions for group.");
                    return Unauthorized();
                }

                if (group.Devices != null)
                {
                    var deviceGuids = group.Devices.Select(d => d.DeviceId).ToImmutableList();
                    var devicesAreVerified = await DevicesAreVerifiedAsync(user, deviceGuids, ct);
                    if (!devicesAreVerified)
                    {
                        logger.LogWarning("UpdateGroupAsync: user does not have permissions for all devices.");
                        return Unauthorized();
                    }
                }

                var returnedValue = await groupService.UpdateGroupAsync(group, ct);
                // A false result from the service returns 400 with a ModelState that holds no
                // errors at this point.
                if (!returnedValue)
                {
                    return BadRequest(ModelState);
                }

                // The audit message uses the group name from the request body.
                await AddAuditLogAsync(LogMessages.AuditLogGroupUpdated(group.Name), ct);
                return Ok(true);
            }
            catch (OperationCanceledException)
            {
                logger.LogInformation("UpdateGroupAsync: Operation canceled.");
                return Ok();
            }
            catch (Exception ex)
            {
                return CreateGenericErrorResponse(ex, nameof(UpdateGroupAsync));
            }
        }

        [Authorize(Roles = $"{StringConstants.AdminRole}, {StringConstants.OperatorRole}")]
        [ProducesResponseType((int)HttpStatusCode.OK)]
        [ProducesResponseType((int)HttpStatusCode.BadRequest)]
        [ProducesResponseType((int)HttpStatusCode.Unauthorized)]
        [ProducesResponseType((int)HttpStatusCode.InternalServerError)]
        [HttpPut("updateGroupLists")]
        public async Task<IActionResult> UpdateGroupListsAsync([FromBody] GroupModel group, CancellationToken ct)
        {
            try
            {
                var user = GetUserPermissions(User);
                if (user == null)
                {
                    logger.LogWarning("UpdateGroupListsAsync: user permissions could not be determined.");
                    return Unauthorized();
                }

                if (group == null)
                {
                    ModelState.AddModelError("Group", "Group cannot be null.");
                }

                if (!ModelState.IsValid || group == null)
                {
                    return BadRequest(ModelState);
                }

                var permittedGroups = await groupService.GetPermittedGroupsAsync(user, ct);
                if (!permittedGroups.Contains(g => g.Id == group.Id))
                {
                    logger.LogWarning("UpdateGroupListsAsync: user does not have permissions for group.");
                    return Unauthorized();
                }

                if (group.Devices != null)
                {
                    var deviceGuids = group.Devices.Select(d => d.DeviceId).ToImmutableList();
                    var devicesAreVerified = await DevicesAreVerifiedAsync(user, deviceGuids, ct);
                    if (!devicesAreVerified)
                    {
                        logger.LogWarning("UpdateGroupListsAsync: user does not have permissions for all devices.");
                        return Unauthorized();
                    }
                }

                var results = await groupService.UpdateGroupListsAsync(group, ct);
                // Service results that describe a failure become the error response, and no audit
                // entry is written.
                if (TryGenerateErrorResponse(results, out IActionResult actionResult))
                {
                    return actionResult;
                }

                await AddAuditLogAsync(LogMessages.AuditLogGroupListsUpdated(group.Name), ct);
                // Success returns 200 with no body.
                return Ok();
            }
            catch (OperationCanceledException)
            {
                logger.LogInformation("UpdateGroupListsAsync: Operation canceled.");
                return Ok();
            }
            catch (Exception ex)
            {
                return CreateGenericErrorResponse(ex, nameof(UpdateGroupListsAsync));
            }
        }

        [ProducesResponseType((int)HttpStatusCode.OK)]
        [ProducesResponseType((int)HttpStatusCode.Unauthorized)]
        [ProducesResponseType((int)HttpStatusCode.InternalServerError)]
        [HttpGet("getHasUserEditPermission")]
        public IActionResult GetHasUserEditPermissionAsync(CancellationToken ct)
        {
            try
            {
                var user = GetUserPermissions(User);
                if (user == null)
                {
                    logger.LogWarning("GetHasUserEditPermissionAsync: failed to get user permissions.");
                    return Unauthorized();
                }

                var isUserAdminOrOperator = User.IsInRole(StringConstants.AdminRole) || User.IsInRole(StringConstants.OperatorRole);
                return Ok(isUserAdminOrOperator);
            }
            catch (OperationCanceledException)
            {
                logger.LogInformation("GetHasUserEditPermissionAsync: Operation canceled.");
                // Unlike the other actions, cancellation here answers false instead of an empty
                // 200.
                return Ok(false);
            }
            catch (Exception ex)
            {
                return CreateGenericErrorResponse(ex, nameof(GetHasUserEditPermissionAsync));
            }
        }

        #endregion
        #region Data Structures

        /// <summary>
        /// Set once in the constructor. Every group lookup and change in this controller goes
        /// through it.
        /// </summary>
        private readonly IGroupService groupService;

        #endregion
    }
}
