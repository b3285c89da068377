/*
 * Declares the contract for listing user permissions, removing one by name, and adding or updating
 * a batch.
 */
using Lannetor.Component.Core.Data.UserPermissions.Entities;

namespace Lannetor.Component.Core.UserPermissions.Services;

public interface IUserPermissionsService
{
    List<UserPermission> GetAllUserPermissions();
    Task RemoveUserPermissionAsync(string niceName);
    Task AddOrUpdateUserPermissions(List<UserPermission> uniqueUserPermissions, CancellationToken ct);
}
