namespace SetupDatabaseMaintenance
{
    using System.Threading.Tasks;
    using Telvonex.Core.Logging;
    using Telvonex.Core.Threading;
    using DatabaseMaintenance;
    using DatabaseMaintenance.Database;
    using DatabaseMaintenance.Exceptions;
    using DatabaseMaintenance.IO;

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
            var databaseTools = new DatabaseTools();
            IFileUtils fileUtils = new FileUtils();
            var constraintViolations = new ConstraintViolations();
            var maintenanceParameters = new MaintenanceParameters(defaultDatabasePath, databaseMaintainerDataDirectory);

            var maintenance = new Maintenance(databaseTools, constraintViolations, fileUtils, maintenanceParameters);

            try
            {
                // Probes the database before any maintenance step; a missing database is not an
                // installation failure, but one that exists and cannot be opened is.
                maintenance.GetMaintenanceInformation();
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

            // A null handler means progress reports are dropped; this helper has no UI to show
            // them.
            var progress = new Progress<MaintenanceProgress>(null);
            // The awaited result, not an exception, tells which step failed; the steps run as
            // access mode, validation, compression, rebuild.
            MaintenanceResult task = await maintenance.PerformMaintenanceAsync(progress, MaintenanceCaller.ExternalScripting);

            switch (task)
            {
                // The database can still be found missing here, after the probe passed, and is
                // treated like the earlier not-found case.
                case MaintenanceResult.NoDatabase:
                    Log.Info("Database was not found.");
                    return 0;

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

                case MaintenanceResult.Success:
                    Log.Info("Database maintenance performed successfully.");
                    return 0;

                // A result value added without a case here still fails the install, and the assert
                // flags it during development.
                default:
                    Log.Error("Unknown state returned from database maintenance.");
                    Telvonex.Core.Contracts.Asserter.Fail("Unknown state {0}", task);
                    return 1;
            }
        }
    }
}
