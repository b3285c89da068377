namespace Client.Configuration.Server.UserPermission
{
    using System.Threading.Tasks;
    using Telvonex.ClientCommunication.Servers;

    /// <summary>
    /// Checks whether the current user may manage the system on a server.
    /// </summary>
    public interface IUserPermissionService
    {
        Task<bool> CanManageSystemAsync(ServerId serverId);

        /// <summary>
        /// True when the user may edit views on any server the client knows.
        /// </summary>
        Task<bool> CanEditViewsAsync();

        Task<bool> CanAccessRecordedVideoAsync(ServerId serverId);
    }
}
