namespace WindowsClientApi.Common.RemoteAccess
{
    using System.ServiceModel;
    using System.Threading;
    using System.Threading.Tasks;
    using WindowsClientApi.Common.RemoteAccess.Dtos;
    using WindowsClientApi.Common.ServerManagement;

    /// <summary>
    /// Provides services for handling remote access
    /// </summary>
    [ServiceContract]
    public interface IRemoteAccessFacade
    {
        /// <summary>
        /// Enable remote access
        /// </summary>
        /// <param name="serverId">Server to target this call towards</param>
        /// <param name="ct"><see cref="CancellationToken"/></param>
        Task<RemoteAccessResultDto> EnableRemoteAccessAsync(ServerIdDto serverId, CancellationToken ct);

        /// <summary>
        /// Disable remote access
        /// </summary>
        /// <param name="serverId">Server to target this call towards</param>
        /// <param name="ct"><see cref="CancellationToken"/></param>
        Task<RemoteAccessResultDto> DisableRemoteAccessAsync(ServerIdDto serverId, CancellationToken ct);

        /// <summary>
        /// Check whether remote access is enabled
        /// </summary>
        /// <param name="serverId">Server to target this call towards</param>
        /// <param name="ct"><see cref="CancellationToken"/></param>
        Task<bool> IsRemoteAccessEnabledAsync(ServerIdDto serverId, CancellationToken ct);
    }
}
