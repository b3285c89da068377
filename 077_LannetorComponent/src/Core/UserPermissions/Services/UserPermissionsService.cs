/*
 * Keeps user permissions in the local repository and pushes the complete set to an external
 * client. UpdateUserPermissions merges incoming entries into the stored ones by NiceName. It sends
 * every stored and new permission in one request, split into operator and viewer lists. The new
 * entries are stored only when the client reports success. Reads and removals touch only the
 * repository.
 */
using Lannetor.Component.Core.Data.UserPermissions.Entities;
using Lannetor.Component.Core.Data.UserPermissions.Repository;
using Lannetor.Component.Core.Shared;
using Lannetor.Component.Core.UserPermissions.Clients;
using Lannetor.Component.Core.UserPermissions.Dto;
using Lannetor.Component.Core.UserPermissions.Exceptions;

namespace Lannetor.Component.Core.UserPermissions.Services;

public class UserPermissionsService : IUserPermissionsService
{
    private readonly IUserPermissionsClient uc_Client;
    private readonly IUserPermissionRepository uc_UserPermissionsRepository;

    public UserPermissionsService(IUserPermissionsClient client, IUserPermissionRepository userPermissionRepository)
    {
        uc_Client = client;
        uc_UserPermissionsRepository = userPermissionRepository;
    }

    public List<UserPermission> GetUserPermissions() => uc_UserPermissionsRepository.GetUserPermissions();

    public void RemoveUserPermission(string niceName)
    {
        uc_UserPermissionsRepository.RemoveUserPermission(niceName);
    }

    /// <summary>
    /// Example: stored [A] and incoming [A, B] give new entries [B]. The request lists A and B, and
    /// on success only B is added. A false result stores nothing and throws nothing.
    /// </summary>
    public async Task UpdateUserPermissions(List<UserPermission> userPermissions, CancellationToken ct)
    {
        try
        {
            var userPermissionsInDb = uc_UserPermissionsRepository.GetUserPermissions();

            userPermissions = RemoveDuplicates(userPermissions, userPermissionsInDb);
            // This makes each request carry the whole set, not just the additions.
            userPermissionsInDb.AddRange(userPermissions);

            var setUserPermissionsRequestDto = new SetUserPermissionsRequestDto()
            {
                OperatorPermissions = new(),
                ViewerPermissions = new()
            };

            foreach (var userPermission in userPermissionsInDb)
            {
                // Depending on which defaults are set, a permission lands in the operator list,
                // the viewer list, both or neither. Its linked page key becomes a one-item list,
                // or an empty list when the key is null.
                if (userPermission.DefaultOperatorPermission is not null)
                {
                    setUserPermissionsRequestDto.OperatorPermissions.Add(new UserPermissionsDataDto()
                    {
                        PermissionId = userPermission.PermissionId,
                        Names = new LanguageContainer(userPermission.NiceName),
                        LinkedWebPageKeys = userPermission.LinkedWebPageKey is not null ? new(1) { userPermission.LinkedWebPageKey } : new(),
                        DefaultValue = userPermission.DefaultOperatorPermission.Value
                    });
                }
                if (userPermission.DefaultViewerPermission is not null)
                {
                    setUserPermissionsRequestDto.ViewerPermissions.Add(new UserPermissionsDataDto()
                    {
                        PermissionId = userPermission.PermissionId,
                        Names = new LanguageContainer(userPermission.NiceName),
                        LinkedWebPageKeys = userPermission.LinkedWebPageKey is not null ? new(1) { userPermission.LinkedWebPageKey } : new(),
                        DefaultValue = userPermission.DefaultViewerPermission.Value
                    });
                }
            }
            var result = await uc_Client.SetUserPermissions(setUserPermissionsRequestDto, ct);
            if (result)
                uc_UserPermissionsRepository.AddUserPermissions(userPermissions);
        }
        catch (Exception ex) when (ex.IsNotFatal())
        {
            // Exceptions that pass the IsNotFatal filter are wrapped here; all others propagate
            // unchanged.
            throw new UserPermissionsException("Could not update user permissions in ACS.", ex);
        }
    }

    /// <summary>
    /// Drops incoming entries whose NiceName already exists in storage, compared case-sensitively.
    /// Duplicates within the incoming list itself are kept.
    /// </summary>
    private static List<UserPermission> RemoveDuplicates(List<UserPermission> userPermissions, List<UserPermission> existingUserPermissions)
    {
        return userPermissions.Where(up => !existingUserPermissions.Exists(eup => eup.NiceName == up.NiceName)).ToList();
    }
}
