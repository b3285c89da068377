/*
 * Wraps the database maintenance component for the server. It supplies database and log paths
 * taken from the location service and adds a free-disk-space check sized against the database.
 * Callers typically list maintenance infos, check space for a database's size, and then run
 * maintenance on one info while reporting progress.
 */
namespace ServiceControl.Database
{
    using System.Threading.Tasks;
    using System.Collections.Generic;
    using DatabaseMaintenance;
    using CA.Core.ApplicationSettings;
    using System.Runtime.CompilerServices;
    using Telvonex.Core.Logging;
    using Telvonex.Core.Threading;
    using System;
    using System.IO;

    public class DatabaseMaintenanceService : IDatabaseMaintenanceService
    {
        private readonly IMaintenance maintenance;
        private readonly ILocations locations;

        public DatabaseMaintenanceService(ILocations locations, IMaintenance maintenance)
        {
            this.locations = locations;
            this.maintenance = maintenance;
        }

        /// <summary>
        ///  Retrieve servers maintenance infos
        /// </summary>
        /// <exception cref="OperationCanceledException"></exception>
        /// <exception cref="IOException"></exception>
        /// <exception cref="InvalidOperationException"></exception>
        public async Task<IReadOnlyList<MaintenanceInfo>> GetMaintenanceInfosAsync()
        {
            // Parameters are rebuilt on each call, so they always reflect the current location
            // values and mark the caller as this service.
            var parameters = new MaintenanceParameters(
              databasePath: locations.ServerDatabasesFilePath,
              logDirectory: locations.ServerLogsFolderPathCurrentVersion,
              callerOrigin: MaintenanceCaller.AcsServiceControl);

            return await this.maintenance.GetMaintenanceInfosAsync(parameters);
        }

        public async Task<MaintenanceResult> MaintainDatabaseAsync(MaintenanceInfo maintenanceInfo, IPartialResult<MaintenanceProgress> maintenanceProgress)
        {
            Log.Info($"Performing maintenance on {maintenanceInfo.DatabaseFilePath}");
            return await this.maintenance.PerformMaintenanceAsync(maintenanceInfo, maintenanceProgress);
        }

        public async Task<bool> DiskHasEnoughSpaceAsync(long databaseSize)
        {
            var driveName = this.locations.UnversionedServerApplicationPath;
            // The comparison is strict, so free space must exceed twice the database size. For a
            // 500 MB database, exactly 1000 MB free returns false.
            return await GetDiskFreeSpaceAsync(driveName) > GetMinimumFreeSpace(databaseSize);
        }

        public long GetMinimumFreeSpace(long databaseSize)
        {
            // Example: a databaseSize of 300 returns 600, in the same units as the input. This is
            // also public so callers can show the required amount.
            return databaseSize * 2;
        }

        /// <summary>
        /// DriveInfo is queried on a thread-pool thread via Task.Run so the awaiting caller is not
        /// blocked while the drive is read.
        /// </summary>
        private static async Task<long> GetDiskFreeSpaceAsync(string driveName)
        {
            return await Task.Run(() =>
            {
                var drive = new DriveInfo(driveName);
                return drive.AvailableFreeSpace;
            });
        }
    }
}
