/*
 * Compresses and rebuilds a database file using a backup folder, reports progress, and returns a
 * MaintenanceResult.
 */
using Telvonex.Core.Threading;
using System.Threading.Tasks;

namespace DatabaseMaintenance.Private
{
    internal interface IDatabaseCompressor
    {
        Task<MaintenanceResult> CompressAndRebuildAsync(string databaseFilePath, string backupFolderPath, string connectionString, IPartialResult<MaintenanceProgress> partialResult);
    }
}
