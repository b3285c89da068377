using Telvonex.Vehicle.Data.Cache;
using Telvonex.Vehicle.Data.UserPermission.Model;

namespace Telvonex.Vehicle.Data.UserPermission;

/// <summary>
/// It is also an ICache, so permissions can be served from cache. Callers may need to clear the
/// cache for changes to take effect.
/// </summary>
public interface IUserPermissionService : ICache
{
    /// <summary>
    /// Retrieves the user permission.
    /// </summary>
    /// <returns>Returns the configured allowed access types and filters.</returns>
    Task<UserPermissions> GetUserPermissionsAsync(string userToken, CancellationToken ct);
}
