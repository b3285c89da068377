/*
 * Starts a database backup on the given server by passing the server ID and cancellation token to
 * the database facade and returning its task unchanged.
 */
using WindowsClientApi.Common.DatabaseHandling;
using WindowsClientApi.Common.ServerManagement;

namespace Client.Common.DatabaseHandling;

public class DatabaseBackupService : IDatabaseBackupService
{
    private readonly IDatabaseFacade databaseFacade;

    public DatabaseBackupService(IDatabaseFacade databaseFacade)
    {
        this.databaseFacade = databaseFacade;
    }

    public Task BackupDatabasesAsync(ServerIdDto serverId, CancellationToken ct)
        => databaseFacade.BackupDatabasesAsync(serverId, ct);
}
