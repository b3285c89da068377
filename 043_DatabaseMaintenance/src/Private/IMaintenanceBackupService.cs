using Telvonex.Core.Threading;
using System.Threading.Tasks;

namespace DatabaseMaintenance.Private
{
    /// <summary>
    /// Both methods report failures as MaintenanceResult codes.
    /// </summary>
    internal interface IMaintenanceBackupService
    {
        /// <summary>
        /// Creates a nested backup folder.
        /// </summary>
        /// <param name="maintenanceInfo">A pair of paths and requested user intents. Outlines where the database to back up is, and where to back it up at.</param>
        /// <param name="timestampedBackupFolderPath">The path of where the nested timestamped folder was created.</param>
        MaintenanceResult CreateBackupFolder(MaintenanceInfo maintenanceInfo, out string timestampedBackupFolderPath);

        /// <summary>
        /// Creates a backup copy of the database.
        /// </summary>
        /// <param name="databaseFilePath">The path of the database to be copied.</param>
        /// <param name="backupFolderPath">The path of the destination folder.</param>
        /// <param name="partialResult">Allows to observe the progress.</param>
        Task<MaintenanceResult> CreateBackupFileAsync(string databaseFilePath, string backupFolderPath, IPartialResult<MaintenanceProgress> partialResult);
    }
}
