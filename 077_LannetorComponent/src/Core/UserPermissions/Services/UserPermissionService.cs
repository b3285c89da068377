using Lannetor.Component.Core.Data.UserPermissions.Entities;
using Lannetor.Component.Core.Data.UserPermissions.Repository;
using Lannetor.Component.Core.Shared;
using Lannetor.Component.Core.UserPermissions.Clients;
using Lannetor.Component.Core.UserPermissions.Dto;
using Lannetor.Component.Core.UserPermissions.Exceptions;

namespace Lannetor.Component.Core.UserPermissions.Services;

/// <summary>
/// Represents a service for managing user permissions.
/// </summary>
public class UserPermissionService : IUserPermissionsService
{
    private readonly IUserPermissionsClient _client;
    private readonly IUserPermissionRepository _userPermissionRepository;

    /// <summary>
    /// Initializes a new instance of the <see cref="UserPermissionService"/> class.
    /// </summary>
    /// <param name="client">The user permissions client.</param>
    /// <param name="userPermissionRepository">The user permission repository.</param>
    public UserPermissionService(IUserPermissionsClient client, IUserPermissionRepository userPermissionRepository)
    {
        _client = client;
        _userPermissionRepository = userPermissionRepository;
    }

    /// <summary>
    /// Retrieves all stored user permissions.
    /// </summary>
    /// <returns>A list of user permissions.</returns>
    public List<UserPermission> GetAllUserPermissions()
    {
        return _userPermissionRepository.GetAllUserPermissions();
    }

    /// <summary>
    /// Removes a user permission by its nice name.
    /// </summary>
    /// <param name="niceName">The nice name of the user permission.</param>
    /// <returns>A task representing the asynchronous operation.</returns>
    public async Task RemoveUserPermissionAsync(string niceName)
    {
        await _userPermissionRepository.RemoveUserPermissionAsync(niceName);
    }

    /// <summary>
    /// Adds new user permissions and updates existing ones, both in ACS and in the repository.
    /// </summary>
    /// <param name="userPermissions">The list of user permissions to be set.</param>
    /// <param name="ct">The cancellation token.</param>
    /// <returns>A task representing the asynchronous operation.</returns>
    public async Task AddOrUpdateUserPermissions(List<UserPermission> userPermissions, CancellationToken ct)
    {
        try
        {
            // Stored permissions are matched to incoming ones by NiceName only; the PermissionId
            // of an incoming permission that matches a stored one is never used.
            var existingUserPermissions = _userPermissionRepository.GetAllUserPermissions();
            var newUserPermissions = FilterExistingUserPermissions(userPermissions, existingUserPermissions);
            // The request always carries every stored permission plus the new ones, so a
            // permission absent from the incoming list is still sent with its stored defaults.
            var allUserPermissions = existingUserPermissions.Concat(newUserPermissions);

            var userPermissionDto = new SetUserPermissionsRequestDto
            {
                OperatorPermissions = [],
                ViewerPermissions = []
            };

            // Stored entries are changed in memory before the request is built, so the server
            // receives the incoming defaults and page key for them. If the server rejects the
            // request, these changes are not saved.
            foreach (var userPermission in userPermissions)
            {
                var existingUserPermission = existingUserPermissions.FirstOrDefault(up => up.NiceName == userPermission.NiceName);

                if (existingUserPermission != null)
                {
                    existingUserPermission.DefaultOperatorPermission = userPermission.DefaultOperatorPermission;
                    existingUserPermission.DefaultViewerPermission = userPermission.DefaultViewerPermission;
                    existingUserPermission.LinkedWebPageKey = userPermission.LinkedWebPageKey;
                }
            }

            foreach (var userPermission in allUserPermissions!)
            {
                // A permission with a null operator default is left out of the operator list, and
                // likewise for viewers. A permission with both null is not sent at all, but is
                // still saved.
                if (userPermission.DefaultOperatorPermission != null)
                {
                    userPermissionDto.OperatorPermissions.Add(new UserPermissionsDataDto
                    {
                        PermissionId = userPermission.PermissionId,
                        Names = new LanguageContainer(userPermission.NiceName),
                        LinkedWebPageKeys = userPermission.LinkedWebPageKey is not null ? [userPermission.LinkedWebPageKey] : [],
                        DefaultValue = (bool)userPermission.DefaultOperatorPermission
                    });
                }

                if (userPermission.DefaultViewerPermission != null)
                {
                    userPermissionDto.ViewerPermissions.Add(new UserPermissionsDataDto
                    {
                        PermissionId = userPermission.PermissionId,
                        Names = new LanguageContainer(userPermission.NiceName),
                        LinkedWebPageKeys = userPermission.LinkedWebPageKey is not null ? [userPermission.LinkedWebPageKey] : [],
                        DefaultValue = (bool)userPermission.DefaultViewerPermission
                    });
                }
            }

            // The repository is written only after the server accepts the request. A false result
            // leaves storage unchanged and raises no error.
            var acspUpdated = await _client.SetUserPermissions(userPermissionDto, ct);

            if (acspUpdated && existingUserPermissions.Count > 0)
            {
                // All stored permissions are written back, whether or not the incoming list
                // touched them.
                await _userPermissionRepository.UpdateUserPermissionAsync(existingUserPermissions);
            }

            if (acspUpdated && newUserPermissions.Count > 0)
            {
                await _userPermissionRepository.AddUserPermissionsAsync(newUserPermissions);
            }
        }
        catch (Exception ex)
        {
            // Every failure, including cancellation through ct, is wrapped in this exception, so
            // callers do not see OperationCanceledException directly.
            throw new UserPermissionsException("Could not update user permissions in ACS.", ex);
        }
    }

    /// <summary>
    /// Returns the incoming permissions whose NiceName matches no stored one. Incoming duplicates
    /// of the same new NiceName are all kept and are all sent and added.
    /// </summary>
    private static List<UserPermission> FilterExistingUserPermissions(List<UserPermission> userPermissions, List<UserPermission> existingUserPermissions)
    {
        return userPermissions.Where(up => !existingUserPermissions.Exists(eup => eup.NiceName == up.NiceName)).ToList();
    }
}
