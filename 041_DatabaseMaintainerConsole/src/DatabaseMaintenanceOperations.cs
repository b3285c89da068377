/*
 * Stops the product's Windows service if it is running, runs maintenance on every database the
 * maintenance component reports, then restarts the service and returns a process exit code of 0 or
 * 1. RunMaintenanceAsync owns the stop and restart around MaintainDatabasesAsync.
 * MaintainDatabasesAsync fetches the list of databases, then performs maintenance on each in order
 * and chooses from each result whether to go on or stop with failure. LogMaintenanceResult maps
 * each result to a log level and message. The service is stopped before any database is touched
 * and is restarted only after the loop ends or throws.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using DatabaseMaintenance;
using DatabaseMaintenance.Exceptions;

namespace DatabaseMaintainerConsole;

public class DatabaseMaintenanceOperations
{
    private readonly IMaintenance maintenance;
    private readonly IDatabaseTools databaseTools;

    public DatabaseMaintenanceOperations(
        IMaintenance maintenance,
        IDatabaseTools databaseTools)
    {
        this.maintenance = maintenance;
        this.databaseTools = databaseTools;
    }

    /// <summary>
    /// Limits only the wait for the service to reach Running after the restart; stopping the
    /// service is given no timeout here.
    /// </summary>
    private static readonly TimeSpan ServiceTimeout = TimeSpan.FromSeconds(180);

    /// <summary>
    /// Used by Program as the process exit code for a run that is not counted as failed.
    /// </summary>
    public static int SuccessResult => 0;

    /// <summary>
    /// Exit code for validation failures and for maintenance outcomes that leave a database
    /// unusable or unreachable.
    /// </summary>
    public static int FailedResult => 1;

    internal async Task<int> RunMaintenanceAsync(ITelvonexProduct product)
    {
        var partialResult = new Telvonex.Core.Threading.Progress<MaintenanceProgress>(null);
        var serviceName = product.TelvonexService;
        // A service in StartPending also counts as running. Only a service found running is
        // restarted later, so a service that was already stopped stays stopped.
        var wasRunning = ServiceControlService.IsServiceRunning(serviceName);
        if (wasRunning)
        {
            var stopped = await ServiceControlService.StopServiceAsync(serviceName);
            if (!stopped)
            {
                Log.Warn("Could not stop the service '{0}'. Skipping database maintenance.", serviceName);
                // When the stop fails, no maintenance is done and the exit code is still 0, so a
                // service that cannot be stopped is not reported as a failed run.
                return SuccessResult;
            }
        }

        int result;
        // The finally restarts the service even if MaintainDatabasesAsync throws; the exception
        // then propagates after the restart. The restart's bool result is not checked, so the exit
        // code reflects only the maintenance.
        try
        {
            result = await MaintainDatabasesAsync(product, partialResult);
        }
        finally
        {
            if (wasRunning)
            {
                await ServiceControlService.StartServiceAsync(serviceName, ServiceTimeout);
            }
        }

        return result;
    }

    /// <summary>
    /// Returns 0 unless a database is unreachable or left unusable. The checks in the loop run in a
    /// fixed order, and each one can end the whole run before the next is reached.
    /// </summary>
    private async Task<int> MaintainDatabasesAsync(ITelvonexProduct product, Telvonex.Core.Threading.Progress<MaintenanceProgress> partialResult)
    {
        IReadOnlyList<MaintenanceInfo> infos;
        try
        {
            var parameters = new MaintenanceParameters(product.ServerDataDirectory, product.DatabaseMaintainerDirectory, product.MaintenanceCaller);
            infos = await this.maintenance.GetMaintenanceInfosAsync(parameters);
        }
        catch (DatabaseNotFoundException e)
        {
            // A missing database counts as success and a failed connection as failure. Any other
            // exception from GetMaintenanceInfosAsync propagates to the caller.
            Log.Info($"Database {e.DbFilePath} was not found.");
            return SuccessResult;
        }
        catch (DatabaseConnectException e)
        {
            Log.Error("Could not connect to database {0}", e);
            return FailedResult;
        }

        foreach (var maintenanceInfo in infos)
        {
            var performResult = await this.maintenance.PerformMaintenanceAsync(maintenanceInfo, partialResult);
            LogMaintenanceResult(maintenanceInfo, performResult);

            // DatabaseNotFound for a single file is tolerated like a success, and the loop moves
            // on to the next database.
            if (performResult.IsSuccess() || performResult == MaintenanceResult.DatabaseNotFound)
            {
                continue;
            }

            // Results that may have replaced the database file end the run at once, before the ODS
            // upgrade check and the writability probe.
            if (performResult.MayHaveReplacedDatabase())
            {
                return FailedResult;
            }

            // A failed database that needed the ODS upgrade cannot be opened by the server, so the
            // run fails whatever the kind of failure.
            if (maintenanceInfo.RequiresOdsUpgrade)
            {
                Log.Error("Database '{0}' was not upgraded to the Firebird 3 format. The server can not open it.", maintenanceInfo.DatabaseFilePath);
                return FailedResult;
            }

            // Example: a failure that did not replace the file, needed no ODS upgrade and reports
            // IsFailureBeforeShutdown skips the writability probe and continues with the next
            // database.
            if (performResult.IsFailureBeforeShutdown())
            {
                continue;
            }

            // Only failures that pass all earlier checks reach this probe. If the database is
            // still writable, a warning is logged and the loop continues. If it is not, the run
            // returns 1 and the remaining databases are not processed.
            var writable = await this.databaseTools.IsDatabaseWritableAsync(maintenanceInfo.DatabaseFilePath);
            if (writable)
            {
                Log.Warn("Database '{0}' is still usable after the failed maintenance step.", maintenanceInfo.DatabaseFilePath);
            }
            else
            {
                Log.Error("Database '{0}' is not usable after the failed maintenance step.", maintenanceInfo.DatabaseFilePath);
                return FailedResult;
            }
        }

        return SuccessResult;
    }

    /// <summary>
    /// Only a failed Rebuild is logged as an error here; the other failures are warnings. Any value
    /// not listed falls to the default case, which logs the raw value.
    /// </summary>
    private static void LogMaintenanceResult(MaintenanceInfo maintenanceInfo, MaintenanceResult result)
    {
        switch (result)
        {
            case MaintenanceResult.DatabaseNotFound:
                Log.Info("Database was not found.");
                break;
            case MaintenanceResult.DatabaseAccessFailed:
                Log.Warn("Database access failed for '{0}'.", maintenanceInfo.DatabaseFilePath);
                break;
            case MaintenanceResult.SetDatabaseAccessModeFailed:
                Log.Warn("Database maintenance step SetDatabaseAccessMode failed for '{0}'.", maintenanceInfo.DatabaseFilePath);
                break;
            case MaintenanceResult.ValidationFailed:
                Log.Warn("Database maintenance step Validation failed for '{0}'.", maintenanceInfo.DatabaseFilePath);
                break;
            case MaintenanceResult.CompressionFailed:
                Log.Warn("Database maintenance step Compression failed for '{0}'.", maintenanceInfo.DatabaseFilePath);
                break;
            case MaintenanceResult.RebuildFailed:
                Log.Error("Database maintenance step Rebuild failed for '{0}'.", maintenanceInfo.DatabaseFilePath);
                break;
            case MaintenanceResult.BackupFolderCreationFailed:
                Log.Warn("Database maintenance step BackupFolderCreation failed for '{0}'.", maintenanceInfo.DatabaseFilePath);
                break;
            case MaintenanceResult.BackupFileCreationFailed:
                Log.Warn("Database backup file could not be created for '{0}'.", maintenanceInfo.DatabaseFilePath);
                break;
            case MaintenanceResult.MaintenanceJobFailed:
                Log.Warn("Database maintenance job failed for '{0}'.", maintenanceInfo.DatabaseFilePath);
                break;
            case MaintenanceResult.Success:
                Log.Info("Database maintenance performed successfully for '{0}'.", maintenanceInfo.DatabaseFilePath);
                break;
            case MaintenanceResult.SuccessByUsingDefaultBackupFolder:
                Log.Info("Database maintenance performed successfully using the default backup folder for '{0}'.", maintenanceInfo.DatabaseFilePath);
                break;
            default:
                Log.Warn("Unknown maintenance result '{0}' for '{1}'.", result, maintenanceInfo.DatabaseFilePath);
                break;
        }
    }
}
