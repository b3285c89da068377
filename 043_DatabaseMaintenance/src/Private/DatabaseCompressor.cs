/*
 * Compacts a Firebird database by backing it up to a gbak file and restoring it over itself,
 * reporting each stage through the supplied progress sink. CompressAndRebuildAsync runs the steps
 * in order: read-only mode, validation, backup, closing connections, restore, deleting the backup
 * file and returning to read-write. Each Firebird step turns a client failure into a
 * CompressionException carrying a MaintenanceResult. The single catch for that exception brings
 * the database back online and puts back the copy from the backup folder. The injected file-system
 * helper handles the waits and deletes that have retries.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using FirebirdSql.Data.FirebirdClient;
using FirebirdSql.Data.Services;

namespace DatabaseMaintenance.Private;

/// <summary>
/// Does the compaction work for IDatabaseCompressor; the only state it keeps is the two injected
/// helpers.
/// </summary>
internal class DatabaseCompressor : IDatabaseCompressor
{
    /// <summary>
    ///     Firebird error code returned when the requested shutdown mode conflicts with the current one
    /// </summary>
    private const int FirebirdErrorCodeInvalidShutdownMode = 335544835;

    /// <summary>
    /// Closes connections and supplies the connection string used for the restore.
    /// </summary>
    private readonly IDatabaseTools databaseTools;
    /// <summary>
    /// Waits for file handles and does deletes with retries, both in the main path and on abort.
    /// </summary>
    private readonly IFileSystemUtils fileSystemUtils;

    public DatabaseCompressor(IFileSystemUtils fileSystemUtils, IDatabaseTools databaseTools)
    {
        this.fileSystemUtils = fileSystemUtils;
        this.databaseTools = databaseTools;
    }

    public async Task<MaintenanceResult> CompressAndRebuildAsync(
        string databaseFilePath,
        string backupFolderPath,
        string connectionString,
        IPartialResult<MaintenanceProgress> partialResult)
    {
        Log.Info("Compress and rebuild " + databaseFilePath);
        Asserter.Requires(File.Exists(databaseFilePath), "Database file does not exist!");

        // For "C:\data\app.fdb" the gbak file is "C:\data\app.fdb.fbk", beside the database.
        var compressedDataBaseFilePath = databaseFilePath + ".fbk";

        try
        {
            SetDatabaseAccessMode(connectionString, true, partialResult);
            await ValidateAsync(connectionString, partialResult);
            await CompressAsync(connectionString, compressedDataBaseFilePath, partialResult);
            // Connections are closed and the backup file's handle is awaited (up to 30 seconds) so
            // the restore can replace the database file and read the backup.
            databaseTools.Close(connectionString);
            await fileSystemUtils.WaitForFileHandleAsync(compressedDataBaseFilePath, TimeSpan.FromSeconds(30));

            // The restore and every later step use this fresh connection string, so if
            // RebuildAsync fails, the catch block receives it rather than the caller's string.
            connectionString = databaseTools.GetLatestFirebirdConnectionString(databaseFilePath);
            await RebuildAsync(connectionString, compressedDataBaseFilePath, partialResult);

            await RemoveCompressedFileAsync(compressedDataBaseFilePath, partialResult);
            SetDatabaseAccessMode(connectionString, false, partialResult);
        }
        catch (CompressionException e)
        {
            // For backupFolderPath "D:\bak" and database "C:\data\app.fdb" this is
            // "D:\bak\app.fdb", the copy that AbortMaintenanceAsync puts back.
            var backupFilePath = Path.Combine(backupFolderPath, Path.GetFileName(databaseFilePath));
            // Database access is restored before the abort step so that deleting and copying the
            // file does not run against an offline or read-only database.
            RestoreDatabaseAccess(connectionString);
            await AbortMaintenanceAsync(databaseFilePath, backupFilePath, compressedDataBaseFilePath, partialResult);
            // Only CompressionException is handled here; any other exception goes straight to the
            // caller with no rollback.
            return e.MaintenanceResult;
        }

        // Runs only after the whole sequence succeeds and sits outside the try, so a failure here
        // is not turned into a MaintenanceResult.
        SetDatabaseOptions(connectionString, partialResult);
        return MaintenanceResult.Success;
    }

    /// <summary>
    ///     Set the database access mode to the specified value
    /// </summary>
    /// <param name="connectionString"></param>
    /// <param name="accessModeReadOnly">access mode <see langword="true"/> read only</param>
    /// <param name="partialResult"></param>
    /// <exception cref="CompressionException"></exception>
    private static void SetDatabaseAccessMode(
        string connectionString,
        bool accessModeReadOnly,
        IPartialResult<MaintenanceProgress> partialResult)
    {
        Log.Info("Setting Database mode to " + accessModeReadOnly);
        // true reports SettingReadOnly and false reports SettingReadWrite; the same flag goes to
        // Firebird.
        var step = (accessModeReadOnly) ? MaintenanceProgressStep.SettingReadOnly : MaintenanceProgressStep.SettingReadWrite;
        partialResult.Report(step, ToFileName(connectionString));

        FbConfiguration firebirdConfig = new FbConfiguration(connectionString);
        try
        {
            firebirdConfig.SetAccessMode(accessModeReadOnly);
        }
        catch (FbException e)
        {
            Log.Warn("Setting database mode failed: {0}, requested database mode : {1} ", e, accessModeReadOnly);
            // The FbException stays as the inner exception, and the result code tells the caller
            // that the mode switch failed, not validation or backup.
            throw new CompressionException(
                MaintenanceResult.SetDatabaseAccessModeFailed,
                string.Format(CultureInfo.InvariantCulture, "Failed setting database access mode {0}", accessModeReadOnly),
                e);
        }
    }

    /// <summary>
    ///     Use the Firebird validation service to verify the integrity of the database
    /// </summary>
    /// <param name="connectionString"></param>
    /// <param name="partialResult"></param>
    private static async Task ValidateAsync(string connectionString, IPartialResult<MaintenanceProgress> partialResult)
    {
        partialResult.Report(MaintenanceProgressStep.ValidatingDatabase, ToFileName(connectionString));

        // Runs a full validation of the database and skips checksum errors; any failure the
        // service reports as an FbException stops the run before the backup is taken.
        var firebirdValidation = new FbValidation()
                                 {
                                     ConnectionString = connectionString,
                                     Options = FbValidationFlags.IgnoreChecksum | FbValidationFlags.Full |
                                               FbValidationFlags.ValidateDatabase,
                                 };

        var firebirdOutput = new FirebirdOutput();
        firebirdValidation.ServiceOutput += firebirdOutput.HandleOutput;

        Log.Info("Validating database...");
        try
        {
            // LongRunningTask.Run keeps the blocking service call off the caller's thread.
            await LongRunningTask.Run(() => firebirdValidation.Execute());
        }
        catch (FbException e)
        {
            Log.Warn("Database validation failed. {0}", e);
            throw new CompressionException(MaintenanceResult.ValidationFailed, "Database validation failed.", e);
        }

        // Service output lines are joined with newlines and prefixed with one when there are any,
        // so the report shows them below the step text; with no output an empty string is
        // reported.
        var information = string.Join(Environment.NewLine, firebirdOutput.Results);
        if (!string.IsNullOrEmpty(information))
        {
            information = Environment.NewLine + information;
        }

        Log.Info("Database validation completed for " + ToFileName(connectionString));
        partialResult.Report(MaintenanceProgressStep.ValidationCompleted, information);
    }

    /// <summary>
    ///     Compress the database - Firebird gbak backup
    /// </summary>
    /// <param name="connectionString"></param>
    /// <param name="compressedDatabaseFilePath"></param>
    /// <param name="partialResult"></param>
    /// <exception cref="CompressionException"></exception>
    private static async Task CompressAsync(
        string connectionString,
        string compressedDatabaseFilePath,
        IPartialResult<MaintenanceProgress> partialResult)
    {
        partialResult.Report(MaintenanceProgressStep.CompressingDatabase, Path.GetFileName(compressedDatabaseFilePath));

        // The backup restore in RebuildAsync passes this same 2048 literal as its backup file
        // size.
        var compressingFileSplitSize = 2048;
        // Verbose output is needed because FirebirdOutput collects gbak errors from it;
        // NoGarbageCollect skips garbage collection during the backup.
        var firebirdBackup = new FbBackup
                             {
                                 ConnectionString = connectionString,
                                 Verbose = true,
                                 Options = FbBackupFlags.NoGarbageCollect,
                             };
        firebirdBackup.BackupFiles.Add(new FbBackupFile(compressedDatabaseFilePath, compressingFileSplitSize));

        var firebirdOutput = new FirebirdOutput();
        firebirdBackup.ServiceOutput += firebirdOutput.HandleOutput;
        Log.Info("Compressing database");

        try
        {
            await LongRunningTask.Run(() => firebirdBackup.Execute());
        }
        catch (FbException e)
        {
            Log.Warn("Database compression failed: {0}", e);
            throw new CompressionException(MaintenanceResult.CompressionFailed, "Database compression failed", e);
        }

        // gbak can report errors in its output without throwing, so an empty exception path alone
        // is not taken as success.
        var errors = firebirdOutput.GbakErrors.ToList();
        if (errors.Any())
        {
            Log.Warn("Database compression failed due to gbak errors.");
            errors.ForEach(error => Log.Warn(error));
            // No inner exception exists here; the logged gbak lines are the only record of the
            // cause.
            throw new CompressionException(MaintenanceResult.CompressionFailed, "Database compression failed due to gbak errors.", null);
        }

        Log.Info("Database compression completed for " + compressedDatabaseFilePath);
        partialResult.Report(MaintenanceProgressStep.CompressionCompleted);
    }

    /// <summary>
    ///     Rebuild the database that has been previously been compressed - Firebird gbak restore
    /// </summary>
    /// <param name="connectionString"></param>
    /// <param name="compressedDatabaseFilePath"></param>
    /// <param name="partialResult"></param>
    /// <exception cref="CompressionException"></exception>
    private static async Task RebuildAsync(
        string connectionString,
        string compressedDatabaseFilePath,
        IPartialResult<MaintenanceProgress> partialResult)
    {
        partialResult.Report(MaintenanceProgressStep.RebuildingDatabase, ToFileName(connectionString));

        //NB for Firebird 3, PageSize is mandatory
        var pageSize = 16384;
        // Replace lets the restore overwrite the existing database file at the connection's path
        // with the contents of the backup file.
        var firebirdRestore = new FbRestore
                              {
                                  ConnectionString = connectionString,
                                  Verbose = true,
                                  Options = FbRestoreFlags.Replace,
                                  PageSize = pageSize
                              };
        firebirdRestore.BackupFiles.Add(new FbBackupFile(compressedDatabaseFilePath, 2048));

        var firebirdOutput = new FirebirdOutput();
        firebirdRestore.ServiceOutput += firebirdOutput.HandleOutput;
        // The restored database takes this fixed page size, whatever the page size of the original
        // was.
        Log.Info("Rebuilding database... for path '{0}' and database '{1}'", compressedDatabaseFilePath, ToFileName(connectionString));

        try
        {
            await LongRunningTask.Run(() => firebirdRestore.Execute());
        }
        catch (SEHException e)
        {
            Log.Warn($"Database rebuild failed, SEHException.ErrorCode = {e.ErrorCode}: {e}");
            throw new CompressionException(MaintenanceResult.RebuildFailed, "Database rebuild failed", e);
        }
        catch (FbException e)
        {
            Log.Warn("Database rebuild failed: {0}", e);
            throw new CompressionException(MaintenanceResult.RebuildFailed, "Database rebuild failed", e);
        }

        Log.Info("Rebuilding finished ");
        var errors = firebirdOutput.GbakErrors.ToList();
        if (errors.Any())
        {
            Log.Warn("Database rebuild failed due to gbak errors.");
            // As with the backup, a restore that returns normally still counts as failed when gbak
            // wrote error lines.
            errors.ToList().ForEach(error => Log.Warn(error));
            throw new CompressionException(MaintenanceResult.RebuildFailed, "Database rebuild failed due to gbak errors.", null);
        }

        Log.Info("Database Rebuild completed for " + compressedDatabaseFilePath);
        partialResult.Report(MaintenanceProgressStep.RebuildCompleted);
    }

    /// <summary>
    ///     Remove Compression file
    /// </summary>
    /// <param name="compressedDatabaseFilePath"></param>
    /// <param name="partialResult"></param>
    /// <returns></returns>
    private async Task RemoveCompressedFileAsync(string compressedDatabaseFilePath, IPartialResult<MaintenanceProgress> partialResult)
    {
        Log.Info("Start");
        partialResult.Report(MaintenanceProgressStep.RemovingCompressedFile, Path.GetFileName(compressedDatabaseFilePath));

        // Up to 10 attempts spaced one second apart, so a handle still held after the restore does
        // not fail the deletion at once.
        var result = await fileSystemUtils.TryDeleteFileAsync(compressedDatabaseFilePath, 10, TimeSpan.FromMilliseconds(1000));

        Log.Info($"End {result}");

        // A failed delete is passed to Asserter.Requires here and is not mapped to a
        // CompressionException, so the catch in CompressAndRebuildAsync does not handle it.
        Asserter.Requires(result, "Failed to delete file.");

        Log.Info("Removing " + compressedDatabaseFilePath + " completed.");
    }

    private static void SetDatabaseOptions(string connectionString, IPartialResult<MaintenanceProgress> partialResult)
    {
        partialResult.Report(MaintenanceProgressStep.SettingDatabaseOptions);
        var firebirdConfig = new FbConfiguration(connectionString);
        firebirdConfig.SetPageBuffers(0);
    }

    /// <summary>
    ///     Bring the database online and set it read-write.
    /// </summary>
    /// <param name="connectionString"></param>
    private static void RestoreDatabaseAccess(string connectionString)
    {
        var firebirdConfig = new FbConfiguration(connectionString);
        try
        {
            Log.Info("Bringing database online");
            firebirdConfig.DatabaseOnline();
        }
        catch (FbException e) when (e.ErrorCode == FirebirdErrorCodeInvalidShutdownMode)
        {
            Log.Info("Database is already online");
        }
        catch (Exception e) when (ExceptionExtensions.IsNotFatal(e))
        {
            Log.Warn("Failed to bring database online: {0}", e);
        }

        // Read-write mode is set even when bringing the database online failed, because the two
        // calls are independent.
        try
        {
            firebirdConfig.SetAccessMode(false);
        }
        catch (Exception e) when (ExceptionExtensions.IsNotFatal(e))
        {
            Log.Warn("Failed to set database read-write: {0}", e);
        }
    }

    /// <summary>
    /// Puts back the pre-maintenance database from the backup folder; restoreFromBackup defaults to
    /// true and the only call in this class uses the default.
    /// </summary>
    private async Task AbortMaintenanceAsync(string databaseFilePath,
        string backupFilePath,
        string compressedFilePath,
        IPartialResult<MaintenanceProgress> partialResult,
        bool restoreFromBackup = true)
    {
        var interval = TimeSpan.FromSeconds(1);

        Log.Info("Maintenance has been aborted.");
        partialResult.Report(MaintenanceProgressStep.AbortingMaintenance);

        if (!restoreFromBackup)
        {
            return;
        }

        // The database file is deleted only when a backup exists to replace it, so a missing
        // backup never leaves the database deleted.
        if (File.Exists(databaseFilePath) && File.Exists(backupFilePath))
        {
            // 300 attempts one second apart leave time for handles still held after the failed
            // step to be released.
            Asserter.Requires(await this.fileSystemUtils.TryDeleteFileAsync(databaseFilePath, 300, interval), "Failed to delete file.");
        }

        Asserter.Requires(
            await this.fileSystemUtils.TryDeleteFileAsync(compressedFilePath, 300, interval),
            "Failed to delete file.");

        if (File.Exists(backupFilePath))
        {
            Log.Info(@"Copy ""{0}"" to ""{1}""", backupFilePath, databaseFilePath);
            // File.Copy without overwrite throws if the target exists, so it relies on the delete
            // above having removed the database file.
            File.Copy(backupFilePath, databaseFilePath);
        }
    }

    /// <summary>
    /// Parses the connection string and keeps only the file name of its Database value, e.g.
    /// "app.fdb", for progress messages.
    /// </summary>
    private static string ToFileName(string connectionString)
    {
        var databasePath = new FbConnectionStringBuilder(connectionString).Database;
        return Path.GetFileName(databasePath);
    }
}
