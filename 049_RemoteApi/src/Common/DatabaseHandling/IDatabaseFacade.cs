namespace WindowsClientApi.Common.DatabaseHandling
{
    using System.ServiceModel;
    using System.Threading;
    using System.Threading.Tasks;
    using WindowsClientApi.Common.ServerManagement;

    /// <summary>
    /// Provides services for performing database maintenance operations towards the Management Server
    /// </summary>
    [ServiceContract]
    public interface IDatabaseFacade
    {
        /// <summary>
        /// Backup configuration, log and alarm databases
        /// </summary>
        /// <param name="serverId">Server to target this call towards</param>
        /// <param name="ct">Cancellation token to cancel job</param>
        Task BackupDatabasesAsync(ServerIdDto serverId, CancellationToken ct);
    }
}
