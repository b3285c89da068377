/*
 * Adds a cluster backup to the report by asking the backup service to write it into the
 * destination folder under a generated file name.
 */
using Telvonex.SystemReport;
using CA.Core.SystemReport.Attributes;
using DatabaseManagement.Backup;

namespace SystemReport.Private.Plugins;

[DatabaseClusterInformation]
internal sealed class DatabaseClusterPlugin : ISystemReportPlugin
{
    private readonly IDatabaseBackupService databaseBackupService;

    public DatabaseClusterPlugin(IDatabaseBackupService databaseBackupService)
    {
        this.databaseBackupService = databaseBackupService;
    }

    public async Task AddToReportAsync(ReportParameters reportParameters, CancellationToken ct)
    {
        // The backup file name is generated afresh on each call and joined to the destination
        // folder before the backup runs.
        await databaseBackupService.BackupClusterAsync(Path.Combine(reportParameters.DestinationFolder, BackupNameProvider.GenerateClusterBackupFileName()), ct);
    }
}
