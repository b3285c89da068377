namespace SetupDatabaseMaintenance
{
    using System.Collections.Generic;
    using System.IO;
    using System.Threading.Tasks;
    using Telvonex.Core.Logging;
    using Telvonex.Core.Threading;
    using Telvonex.DependencyInjection;
    using DatabaseMaintenance;
    using DatabaseMaintenance.Exceptions;

    /// <summary>
    /// Implements database maintenance installation actions.
    /// </summary>
    public static class DatabaseMaintenanceOperations
    {
        /// <summary>
        /// Returns the process exit code: 0 when maintenance succeeded or there is no database to
        /// maintain, 1 for every failure.
        /// </summary>
        internal static async Task<int> RunMaintenanceAsync(string defaultDatabasePath, string databaseMaintainerDataDirectory)
        {
            var containerBuilder = new ContainerBuilder();
            containerBuilder.RegisterAllTypesInAssemblies("DatabaseMaintenance");
            using var container = containerBuilder.Build();
            var maintenance = container.Resolve<IMaintenance>();
            // The maintenance takes the folder of the databases and maintains each one found there.
            var maintenanceParameters = new MaintenanceParameters(Path.GetDirectoryName(defaultDatabasePath), databaseMaintainerDataDirectory, MaintenanceCaller.AcsSetup);

            IReadOnlyList<MaintenanceInfo> maintenanceInfos;
            try
            {
                // Probes the databases before any maintenance step; a missing database is not an
                // installation failure, but one that exists and cannot be opened is.
                maintenanceInfos = await maintenance.GetMaintenanceInfosAsync(maintenanceParameters);
            }
            catch (DatabaseNotFoundException)
            {
                Log.Info("Database was not found.");
                return 0;
            }
            catch (DatabaseConnectException notFound)
            {
                Log.Error("Could not connect to database {0}", notFound);
                return 1;
            }

            // An empty handler means progress reports are dropped; this helper has no UI to show
            // them.
            var progress = new Progress<MaintenanceProgress>(_ => { });
            foreach (var maintenanceInfo in maintenanceInfos)
            {
            // The awaited result, not an exception, tells which step failed; the steps run as
            // backup, maintenance jobs, validation, compression, rebuild.
            MaintenanceResult task = await maintenance.PerformMaintenanceAsync(maintenanceInfo, progress);

            switch (task)
            {
                // The database can still be found missing here, after the probe passed, and is
                // treated like the earlier not-found case.
                case MaintenanceResult.DatabaseNotFound:
                    Log.Info("Database was not found.");
                    continue;

                case MaintenanceResult.SetDatabaseAccessModeFailed:
                    Log.Error("Database maintenance step SetDatabaseAccessMode failed.");
                    return 1;

                case MaintenanceResult.ValidationFailed:
                    Log.Error("Database maintenance step Validation failed.");
                    return 1;

                case MaintenanceResult.CompressionFailed:
                    Log.Error("Database maintenance step Compression failed.");
                    return 1;
                case MaintenanceResult.RebuildFailed:
                    Log.Error("Database maintenance step Rebuild failed.");
                    return 1;

                case MaintenanceResult.BackupFolderCreationFailed:
                case MaintenanceResult.BackupFileCreationFailed:
                case MaintenanceResult.DatabaseAccessFailed:
                case MaintenanceResult.MaintenanceJobFailed:
                    Log.Error("Database maintenance step {0} failed.", task);
                    return 1;

                case MaintenanceResult.Success:
                case MaintenanceResult.SuccessByUsingDefaultBackupFolder:
                    Log.Info("Database maintenance performed successfully.");
                    continue;

                // A result value added without a case here still fails the install, and the assert
                // flags it during development.
                default:
                    Log.Error("Unknown state returned from database maintenance.");
                    Telvonex.Core.Contracts.Asserter.Fail("Unknown state {0}", task);
                    return 1;
            }
            }

            return 0;
        }
    }
}
