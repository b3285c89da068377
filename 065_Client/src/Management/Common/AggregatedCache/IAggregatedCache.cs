namespace Client.Management.Common.AggregatedCache;

using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;
using WindowsClientApi.Common.UserHandling.PrincipalIdentity;

/// <summary>
/// Represents a cache that has both server and serverless capabilities.
/// </summary>
public interface IAggregatedCache
{
    /// <summary>
    /// Initializes the aggregated cache.
    /// </summary>
    void Initialize();

    /// <summary>
    /// When a new server is identified, this method is called.
    /// </summary>
    /// <param name="serverId">The server ID.</param>
    Task AddServerAsync(ServerId serverId);

    /// <summary>
    /// When a new server is removed, this method is called.
    /// </summary>
    /// <param name="serverId">The server ID.</param>
    Task RemoveServerAsync(ServerId serverId);

    /// <summary>
    /// Notifies the implementing aggregated cache, and its parts, that the server is in the process of reconnecting, which may or may not lead to succeeding.
    /// </summary>
    /// <param name="serverId">The server ID.</param>
    Task NotifyServerReconnectingAsync(ServerId serverId);

    /// <summary>
    /// Indicates whether this user state has permission based on the given total permissions.
    /// </summary>
    /// <param name="totalPermissions">This implementation's required permission.</param>
    /// <returns>Whether or not this user state has the required permissions.</returns>
    bool HasPermission(TotalUserPermissionsDto totalPermissions);
}
