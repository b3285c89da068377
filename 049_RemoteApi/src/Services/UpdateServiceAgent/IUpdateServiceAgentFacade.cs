using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using WindowsClientApi.Common.ServerManagement;

namespace WindowsClientApi.Services.UpdateServiceAgent
{
    /// <summary>
    /// The update agent on a server: the installed and newest version, when it updates on its own, and updating at
    /// once. Changes of its state are announced with <see cref="UpdateStatusChangedEventArgs"/>.
    /// </summary>
    [ServiceContract]
    public interface IUpdateServiceAgentFacade
    {
        Task<UpdateServiceAgentDto> GetUpdateVersionAsync(ServerIdDto serverId, CancellationToken ct = default);

        Task<UpdateServiceAgentSettingsDto> GetScheduleAsync(ServerIdDto serverId, CancellationToken ct = default);

        Task ModifyScheduleAsync(ServerIdDto serverId, UpdateServiceAgentSettingsDto settings, CancellationToken ct);

        /// <summary>
        /// Asks the agent to look for a newer version now.
        /// </summary>
        Task CheckNowAsync(ServerIdDto serverId, CancellationToken ct);

        /// <summary>
        /// Which release line (version label) the agent follows.
        /// </summary>
        Task SetVersionLabelAsync(ServerIdDto serverId, string versionLabel, CancellationToken ct);

        /// <summary>
        /// False when the agent did not start downloading.
        /// </summary>
        Task<bool> DownloadNowAsync(ServerIdDto serverId, CancellationToken ct);

        /// <summary>
        /// False when the agent did not start updating.
        /// </summary>
        Task<bool> UpdateNowAsync(ServerIdDto serverId, CancellationToken ct = default);
    }
}
