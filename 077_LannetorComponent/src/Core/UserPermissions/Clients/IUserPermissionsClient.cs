using Lannetor.Component.Core.UserPermissions.Dto;

namespace Lannetor.Component.Core.UserPermissions.Clients;

/// <summary>
/// Pushes the component's user permissions to the server.
/// </summary>
public interface IUserPermissionsClient
{
    /// <summary>
    /// Sets the users permissions for LanneTor 
    /// </summary>
    Task<bool> SetUserPermissions(SetUserPermissionsRequestDto userPermissions, CancellationToken ct);
}
