namespace Client.Configuration.Server.UserPermission;

using WindowsClientApi.Video.Licensing;

/// <summary>
/// The permissions of the signed-in ACS user on a server, and the licence status of that server.
/// </summary>
public interface IAcsUserPermissionCache : IUserPermissionCache
{
    LicenseStatusDto LicenseStatus { get; }
}
