using System.Threading;
using System.Threading.Tasks;
using WindowsClientApi.Common.ServerManagement;

namespace Client.Common.DatabaseHandling
{
    /// <summary>
    /// Backs up the databases of a server.
    /// </summary>
    public interface IDatabaseBackupService
    {
        /// <summary>
        /// Cancelling the token stops the backup.
        /// </summary>
        Task BackupDatabasesAsync(ServerIdDto serverId, CancellationToken ct);
    }
}
