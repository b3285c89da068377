/*
 * Handles database maintenance for the main database file ACS.FDB in the unversioned server
 * application folder. Listing and running maintenance are delegated to IMaintenance, with the
 * admin named as the caller. The size, existence and disk-space checks run their file-system calls
 * on the thread pool through Task.Run.
 */
using Telvonex.Core.Logging;
using CA.Core;
using CA.Core.ApplicationSettings;
using DatabaseMaintenance;
using System;
using System.IO;
using System.Threading.Tasks;

namespace Admin.Database
{
    public class DatabaseMaintenanceService : IDatabaseMaintenanceService
    {
        private readonly ILocations locations;
        private readonly IMaintenance maintenance;

        public DatabaseMaintenanceService(ILocations locations, IMaintenance maintenance)
        {
            this.locations = locations;
            this.maintenance = maintenance;
        }

        private string MainDatabasePath => Path.Combine(locations.UnversionedServerApplicationPath, "ACS.FDB");

        public async Task<System.Collections.Generic.IReadOnlyList<MaintenanceInfo>> GetMaintenanceInfosAsync()
        {
            var maintenanceParameters = new MaintenanceParameters(MainDatabasePath, locations.ServerDebugLogFolderPathCurrentVersion, MaintenanceCaller.Admin);
            var maintenanceInfos = await maintenance.GetMaintenanceInfosAsync(maintenanceParameters);
            return maintenanceInfos;
        }

        public async Task<MaintenanceResult> MaintainDatabaseAsync(MaintenanceInfo maintenanceInfo, Telvonex.Core.Threading.IPartialResult<MaintenanceProgress> maintenanceProgress)
        {
            Log.Info("Performing maintenance on {0}", maintenanceInfo.DatabaseFilePath);
            var result = await maintenance.PerformMaintenanceAsync(maintenanceInfo, maintenanceProgress);
            return result;
        }

        /// <summary>
        /// FileInfo.Length throws FileNotFoundException when the file is absent;
        /// DatabaseExistsAsync tells whether it is there.
        /// </summary>
        public async Task<long> GetDatabaseSizeAsync() => await Task.Run(() => new FileInfo(MainDatabasePath).Length);

        public async Task<bool> DatabaseExistsAsync() => await Task.Run(() => File.Exists(MainDatabasePath));

        /// <summary>
        /// Free space must strictly exceed twice the database size. A 500 MB database needs more
        /// than 1000 MB free on the drive of the server application path.
        /// </summary>
        public async Task<bool> DiskHasEnoughSpaceAsync(long databaseSize) => await GetDiskFreeSpaceAsync(locations.UnversionedServerApplicationPath) > GetMinimumFreeSpace(databaseSize);

        public long GetMinimumFreeSpace(long databaseSize) => databaseSize * 2;

        private static async Task<long> GetDiskFreeSpaceAsync(string driveName) => await Task.Run(() => new DriveInfo(driveName).AvailableFreeSpace);
    }
}
