/*
 * Declares storage operations for user permissions: a synchronous read of all entries,
 * asynchronous add and update of lists, and removal keyed by a niceName string.
 */
using Lannetor.Component.Core.Data.UserPermissions.Entities;

namespace Lannetor.Component.Core.Data.UserPermissions.Repository;

public interface IUserPermissionRepository
{
    List<UserPermission> GetAllUserPermissions();
    Task<bool> AddUserPermissionsAsync(List<UserPermission> userPermissions);
    Task<bool> UpdateUserPermissionAsync(List<UserPermission> userPermissions);
    Task<bool> RemoveUserPermissionAsync(string niceName);
}
