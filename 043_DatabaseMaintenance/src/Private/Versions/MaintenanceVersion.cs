/*
 * Template shared by the version strategies. The subclasses supply the file list and the pre- and
 * post-rebuild hooks. GetMaintenanceInformation takes the file list, logs each database, finds the
 * lowest ODS version and estimates time from the total file size. PerformMaintenanceAsync chooses
 * a backup root: the registry BackupDir first, then a "backup" folder beside the first database
 * file. Under that root it creates one timestamped folder shared by all files. It then processes
 * the files one at a time: wait for access, copy a backup, run the pre-rebuild hook, compress and
 * rebuild, fetch a fresh connection string, run the post-rebuild hook. The first result that is
 * not Success stops the loop, so files already rebuilt stay rebuilt and later files are left
 * untouched.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Microsoft.Win32;

namespace DatabaseMaintenance.Private.Versions
{
    internal abstract class MaintenanceVersion : IMaintenanceVersion
    {
        private readonly IDatabaseTools databaseTools;
        private readonly IFileSystemUtils fileSystemUtils;
        private readonly IDatabaseCompressor compressor;

        public abstract bool IsCompatible(int dbVersion, string dbType);

        /// <summary>
        /// The order of the returned list is the processing order. The first entry's directory also
        /// holds the fallback backup folder.
        /// </summary>
        protected abstract IList<string> GetDatabaseFilePaths(string mainDatabaseFilePath);

        protected abstract Task PerformPreRebuildMaintenanceAsync(string databaseFilePath, string connectionString, IPartialResult<MaintenanceProgress> partialResult);

        protected abstract Task PerformPostRebuildMaintenanceAsync(MaintenanceCaller callerOrigin, string connectionString, IPartialResult<MaintenanceProgress> partialResult);

        protected MaintenanceVersion(IDatabaseTools databaseTools, IFileSystemUtils fileSystemUtils, IDatabaseCompressor compressor)
        {
            this.databaseTools = databaseTools;
            this.fileSystemUtils = fileSystemUtils;
            this.compressor = compressor;
        }

        public MaintenanceInfo GetMaintenanceInformation(MaintenanceParameters parameters)
        {
            var databaseFilePaths = this.GetDatabaseFilePaths(parameters.DatabaseFilePath);
            var connectionStrings = databaseFilePaths.Select(this.databaseTools.GetConnectionString).ToList();
            connectionStrings.ForEach(this.databaseTools.LogDatabaseInformation);
            
            // The lowest ODS version across all files is reported. For example, files at 11 and 12
            // give 11.
            var odsVersion = connectionStrings.Min(connectionString => this.databaseTools.GetOdsVersion(connectionString));

            // This is the sum of all file lengths, not the largest one. For example, a 300 MB main
            // file and a 100 MB log file give 400 MB, which feeds both the time estimate and
            // dbFileSize.
            var maxDbFileSize = databaseFilePaths.Sum(file => new FileInfo(file).Length);
            var estimatedTime = this.databaseTools.EstimateMaxMaintenanceTime(maxDbFileSize);
            
            return new MaintenanceInfo(
                version: this,
                databaseFilePath: parameters.DatabaseFilePath,
                odsVersion: odsVersion,
                estimatedTime: estimatedTime,
                dbFileSize: maxDbFileSize,
                numberOfFiles: databaseFilePaths.Count,
                logDirectory: parameters.LogDirectory,
                registerCallerOrigin: parameters.CallerOrigin);
        }

        public async Task<MaintenanceResult> PerformMaintenanceAsync(MaintenanceInfo maintenanceInfo, IPartialResult<MaintenanceProgress> partialResult)
        {
            // The file list is rebuilt here instead of taken from maintenanceInfo, so it reflects
            // the files on disk now.
            var databaseFilePaths = this.GetDatabaseFilePaths(maintenanceInfo.MainDatabaseFilePath);
            
            // This is null for the standalone caller, when the key or value is missing, when the
            // value is not a string, or when the read fails. Each case moves on to the fallback
            // folder.
            var registryBackupDir = GetRegistryBackupDir(maintenanceInfo.CallerOrigin);
            bool timestampedBackupFolderCreated = this.TryCreateTimestampedBackupFolder(
                registryBackupDir,
                out var timestampedBackupFolderPath);
            bool isDefaultBackupFolder = false;

            // The fallback is tried only when the registry attempt failed and at least one
            // database file is listed.
            if ((!timestampedBackupFolderCreated) && (!databaseFilePaths.IsEmpty()))
            {
                // For example, C:\Data\MAIN.FDB gives C:\Data\backup, and the timestamped
                // PreMaintenance folder is created inside it.
                var defaultBackupDir = Path.Combine(Path.GetDirectoryName(databaseFilePaths.First()), "backup");
                timestampedBackupFolderCreated = this.TryCreateTimestampedBackupFolder(defaultBackupDir, out timestampedBackupFolderPath);
                // The flag is set even if this second attempt fails, but that case returns failure
                // just below, so the flag only matters on success.
                isDefaultBackupFolder = true;
            }

            if (!timestampedBackupFolderCreated)
            {
                // If both attempts fail, no database file has been touched yet.
                return MaintenanceResult.BackupFolderCreationFailed;
            }

            // Files are processed one after another, and every backup goes into the same
            // timestamped folder.
            foreach (var databaseFilePath in databaseFilePaths)
            {
                var maintenanceResult = await this.PerformMaintenanceInternalAsync(databaseFilePath, timestampedBackupFolderPath, maintenanceInfo.CallerOrigin, partialResult);

                if (maintenanceResult != MaintenanceResult.Success)
                {
                    return maintenanceResult;
                }
            } 

            // The plain Success from each file becomes a result that names which backup root was
            // used. With an empty file list this point is reached only if the registry folder was
            // created.
            return isDefaultBackupFolder ? 
                MaintenanceResult.SuccessWithDefaultBackupFolder : 
                MaintenanceResult.SuccessWithRegistryBackupFolder;
        }

        /// <summary>
        /// On failure the out path is an empty string. On success it is the full path of the
        /// timestamped folder.
        /// </summary>
        private bool TryCreateTimestampedBackupFolder(string backupFolderPath, out string timestampedBackupFolderPath)
        {
            timestampedBackupFolderPath = string.Empty;

            // A null root comes from GetRegistryBackupDir and means there is no registry folder to
            // try.
            if (backupFolderPath == null)
            {
                return false;
            }

            try
            {
                var now = DateTime.Now;
                // Timestamp below should not use local culture since the folder name must be culture independent for example when dd or yyyy is used
                var timestamp = now.ToString("yyyy-MM-dd_HH-mm-ss.fff", CultureInfo.InvariantCulture);
                // The folder name has the form
                // PreMaintenance_year-month-day_hour-minute-second.milliseconds on a 24-hour
                // clock. Two attempts in the same millisecond would therefore give the same name.
                var makeFolderName = string.Format(CultureInfo.InvariantCulture, "PreMaintenance_{0}", timestamp);
                timestampedBackupFolderPath = Path.Combine(backupFolderPath, makeFolderName);

                Log.Info($"Trying to create backup folder using {timestampedBackupFolderPath}");
                // The result of EnsureFolderExists is returned as is, and PerformMaintenanceAsync
                // uses it to decide whether to fall back.
                return this.fileSystemUtils.EnsureFolderExists(timestampedBackupFolderPath);
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                // Exceptions that IsNotFatal accepts become false, so the caller can fall back
                // instead of aborting.
                Log.Warn($"Cannot create backup folder, {e}");
                return false;
            }
        }

        private static string GetRegistryBackupDir(MaintenanceCaller callerOrigin)
        {

            string caller;
            // The standalone caller has no registry location. Setup and Admin read the same key,
            // and any other caller value throws the exception built by Asserter.FailException.
            switch (callerOrigin)
            {
                case MaintenanceCaller.StandaloneDatabaseMaintainer:
                    return null;
                case MaintenanceCaller.AcsSetup:
                case MaintenanceCaller.AcsAdmin:
                    caller = "PribeVo Server";
                    break;
                default:
                    throw Asserter.FailException("Unknown MaintenanceCaller");
            }

            try
            {
                var registryLocation = $@"SOFTWARE\Telvonex Communications\{caller}";
                // The key is read from HKEY_LOCAL_MACHINE. A missing key gives null through the
                // null-conditional, and a value that is not a string gives null through the "as"
                // cast.
                using (var regKey = Registry.LocalMachine.OpenSubKey(registryLocation))
                {
                    return regKey?.GetValue("BackupDir") as string;
                }
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Warn($"Unable to get backup folder. {e}");
                return null;
            }
        }

        private async Task<MaintenanceResult> PerformMaintenanceInternalAsync(string databaseFilePath,
            string backupFolderPath, MaintenanceCaller callerOrigin, IPartialResult<MaintenanceProgress> partialResult)
        {
            Parameter.RequiresNotNullOrWhiteSpace(databaseFilePath);
            // Each file is checked on its own, so a missing file stops the loop at that file and
            // leaves earlier results in place.
            if (!this.fileSystemUtils.FileExists(databaseFilePath))
            {
                Log.Warn("Cannot find database: " + databaseFilePath);
                return MaintenanceResult.DatabaseNotFound;
            }

            var connectionString = this.databaseTools.GetConnectionString(databaseFilePath);

            // Try make sure database is closed before attempt to rebuild
            var canOpenDatabase = await this.fileSystemUtils.WaitForFileHandleAsync(databaseFilePath, TimeSpan.FromSeconds(30));
            // If the file is still held after 30 seconds, maintenance stops before any backup or
            // change.
            if (!canOpenDatabase)
            {
                return MaintenanceResult.DatabaseAccessFailed;
            }

            // The backup is copied before the pre-rebuild hook and the rebuild change the file.
            await this.CreateBackupFileAsync(databaseFilePath, backupFolderPath, partialResult);

            await this.PerformPreRebuildMaintenanceAsync(databaseFilePath, connectionString, partialResult);

            // The compressor gets the backup folder as well as the connection string built before
            // the rebuild.
            var compressResult = await this.compressor.CompressAndRebuildAsync(databaseFilePath, backupFolderPath, connectionString, partialResult);
            if (compressResult != MaintenanceResult.Success)
            {
                return compressResult;
            }

            // After the rebuild a new connection string is fetched through
            // GetLatestFirebirdConnectionString, and only that one is given to the post-rebuild
            // hook.
            connectionString = this.databaseTools.GetLatestFirebirdConnectionString(databaseFilePath);

            await this.PerformPostRebuildMaintenanceAsync(callerOrigin, connectionString, partialResult);

            return MaintenanceResult.Success;
        }

        private async Task CreateBackupFileAsync(string databaseFilePath, string backupFolderPath, IPartialResult<MaintenanceProgress> partialResult)
        {
            // The backup keeps the original file name, for example MAIN_LOGS.FDB becomes
            // <timestamped folder>\MAIN_LOGS.FDB. Files sharing the folder therefore need
            // different names to avoid colliding.
            var dbBackupFilePath = Path.Combine(backupFolderPath, Path.GetFileName(databaseFilePath));
            partialResult.Report(MaintenanceProgressStep.CreatingBackupFile, Path.GetFileName(dbBackupFilePath));

            await this.fileSystemUtils.BackupFileAsync(databaseFilePath, dbBackupFilePath);

            partialResult.Report(MaintenanceProgressStep.CreateBackupFileCompleted);
        }
    }
}
