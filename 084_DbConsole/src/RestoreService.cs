/*
 * Restores one database cluster backup and any number of database backups. The backups come from a
 * list of files, from a directory searched recursively, or from a zip archive. RestoreAsync
 * gathers the backup paths or archive entries and rejects more than one cluster backup. It then
 * lists them and asks for confirmation through PrintTargetedBackupFiles. The cluster is restored
 * first, then the databases one at a time, each through the backup service, with progress and
 * results written to the console and the log. Archive entries are extracted one by one into a new
 * temporary folder that is deleted when the restore ends.
 */
using Telvonex.Core;
using Telvonex.Core.Text;
using DatabaseManagement.Backup;
using DatabaseManagement.Connection;
using DatabaseManagement.Wrappers;
using DbConsole.Console;
using DbConsole.Wrappers;

namespace DbConsole
{
    /// <summary>
    /// Implementation of <see cref="IRestoreService"/> that restores database backups and cluster backups.
    /// </summary>
    internal class RestoreService : IRestoreService
    {
        /// <summary>
        /// The wrapper fields let file system and zip access be replaced, and the backup service
        /// performs the actual cluster and database restores.
        /// </summary>
        private readonly IConsole console;
        private readonly IFileWrapper fileWrapper;
        private readonly IDirectoryWrapper directoryWrapper;
        private readonly IZipFileWrapper zipFileWrapper;
        private readonly IDatabaseBackupService databaseBackupService;


        /// <summary>
        /// Stores the dependencies as given, without checking any of them.
        /// </summary>
        public RestoreService(
            IConsole console,
            IFileWrapper fileWrapper,
            IDirectoryWrapper directoryWrapper,
            IZipFileWrapper zipFileWrapper,
            IDatabaseBackupService databaseBackupService)
        {
            this.console = console;
            this.fileWrapper = fileWrapper;
            this.directoryWrapper = directoryWrapper;
            this.zipFileWrapper = zipFileWrapper;
            this.databaseBackupService = databaseBackupService;
        }

        // Documented in IRestoreService.
        public async Task RestoreAsync(CustomDatabaseConnectionInfo connectionInfo, CommandLine.Parameters parameters)
        {
            // Explicit backup files or a directory path take the file route; any other
            // AllFromArchive path is opened as a zip archive in the else branch.
            if (parameters.Restore.BackupFiles.HasValue || parameters.Restore.AllFromArchive.Value.IsDirectory)
            {
                // Restore backup files
                string[] clusterBackupFiles;
                string[] databaseBackupFiles;
                // Explicit files are split by the IsClusterBackupFile and IsDatabaseBackupFile
                // checks, so a file that matches neither ends up in neither array and is left out
                // without notice.
                if (parameters.Restore.BackupFiles.HasValue)
                {
                    // Individual backup files
                    clusterBackupFiles = parameters.Restore.BackupFiles.Value
                        .Where(filePath => filePath.IsClusterBackupFile())
                        .Select(filePath => filePath.FullName)
                        .ToArray();
                    databaseBackupFiles = parameters.Restore.BackupFiles.Value
                        .Where(filePath => filePath.IsDatabaseBackupFile())
                        .Select(filePath => filePath.FullName)
                        .ToArray();
                }
                else
                {
                    // Directory
                    clusterBackupFiles = directoryWrapper.EnumerateFiles(parameters.Restore.AllFromArchive.Value.FullName, "*.dbcbackup", allDirectories: true).ToArray();
                    // Both searches include subdirectories, so backups in nested folders are
                    // picked up as well.
                    databaseBackupFiles = directoryWrapper.EnumerateFiles(parameters.Restore.AllFromArchive.Value.FullName, "*.dbbackup", allDirectories: true).ToArray();
                }
                // Only one cluster can be restored per run, and this check comes before the
                // listing and prompt, so nothing has been restored when it throws.
                if (clusterBackupFiles.Length > 1)
                {
                    throw new OperationFailedException("Multiple cluster backup files found in directory");
                }
                // Throws when both arrays are empty or when the user declines, so the restores
                // below run only after this call returns.
                PrintTargetedBackupFiles(clusterBackupFiles.Concat(databaseBackupFiles).ToArray(), parameters);

                // Restore cluster
                string? firstClusterBackupFile = clusterBackupFiles.FirstOrDefault();
                if (firstClusterBackupFile != null)
                {
                    // A failed cluster restore is only reported, not thrown, so the database
                    // restores below still run.
                    await RestoreClusterAsync(connectionInfo, firstClusterBackupFile, parameters.Restore.AllowTablespaceFallback, parameters.Restore.AllowTablespaceReuse);
                }

                // Restore databases
                if (databaseBackupFiles.Any())
                {
                    // Databases are restored only after the cluster step has finished.
                    await RestoreDatabasesAsync(connectionInfo, databaseBackupFiles, parameters.Restore.AllowDatabaseOverwrite);
                }
            }
            else
            {
                // Extract archive and restore its backup files
                string extractPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
                // The archive must stay open for the whole block because entries are extracted
                // from it later; the temporary folder name uses a new GUID so each run gets its
                // own folder.
                using (IZipArchiveWrapper archive = zipFileWrapper.OpenRead(parameters.Restore.AllFromArchive.Value.FullName))
                {
                    IZipArchiveEntryWrapper[] clusterBackupFileEntries = archive.Entries
                        .Where(entry => entry.FullName.IsClusterBackupFile())
                        .ToArray();
                    // Same single-cluster rule as for files, checked before anything is extracted
                    // or restored.
                    if (clusterBackupFileEntries.Length > 1)
                    {
                        throw new OperationFailedException("Multiple cluster backup files found in archive");
                    }
                    IZipArchiveEntryWrapper[] databaseBackupFileEntries = archive.Entries
                        .Where(entry => entry.FullName.IsDatabaseBackupFile())
                        .ToArray();
                    // Entry names are file names without their folder path inside the archive, so
                    // the listing shows bare file names.
                    PrintTargetedBackupFiles(clusterBackupFileEntries.GetNames().Concat(databaseBackupFileEntries.GetNames()).ToArray(), parameters);

                    try
                    {
                        // Created only after the user has confirmed, so an abort leaves no folder
                        // behind.
                        directoryWrapper.CreateDirectory(extractPath);

                        // Restore cluster
                        if (clusterBackupFileEntries.Any())
                        {
                            // Uses the first entry, which at this point is the only cluster entry.
                            await RestoreClusterAsync(connectionInfo, clusterBackupFileEntries[0], parameters.Restore.AllowTablespaceFallback, parameters.Restore.AllowTablespaceReuse, extractPath);
                        }

                        // Restore databases
                        if (databaseBackupFileEntries.Any())
                        {
                            await RestoreDatabasesAsync(connectionInfo, databaseBackupFileEntries, parameters.Restore.AllowDatabaseOverwrite, extractPath);
                        }
                    }
                    finally
                    {
                        // Removes the temporary folder and anything left in it, even when a
                        // restore throws.
                        directoryWrapper.Delete(extractPath, recursive: true);
                    }
                }
            }

        }

        /// <summary>
        /// Restores a cluster from the cluster backup archive entry, extracting it temporarily.
        /// </summary>
        private async Task RestoreClusterAsync(
            CustomDatabaseConnectionInfo connectionInfo,
            IZipArchiveEntryWrapper clusterBackupFileEntry,
            bool allowTablespaceFallback,
            bool allowTablespaceReuse,
            string extractPath)
        {
            // The extracted file is deleted on dispose, right after the restore finishes or
            // throws.
            using (ITemporarilyExtractedFile extractedFile = clusterBackupFileEntry.ExtractTemporarily(extractPath, fileWrapper))
            {
                await RestoreClusterAsync(connectionInfo, extractedFile.FilePath, allowTablespaceFallback, allowTablespaceReuse);
            }
        }

        /// <summary>
        /// Restores a cluster from the cluster backup file path.
        /// </summary>
        private async Task RestoreClusterAsync(
            CustomDatabaseConnectionInfo connectionInfo,
            string clusterBackupFilePath,
            bool allowTablespaceFallback,
            bool allowTablespaceReuse)
        {
            // Shows only the file name, not the full temporary or source path.
            console.WriteLineAndLog(Txt.I($"Restoring cluster from '{Path.GetFileName(clusterBackupFilePath)}' ..."));
            // The result's Success flag picks the message, and a failure is written as a FAILURE
            // line rather than thrown.
            DatabaseManagement.Backup.Results.RestoreClusterResult result = await databaseBackupService.RestoreClusterAsync(connectionInfo, clusterBackupFilePath, allowTablespaceFallback, allowTablespaceReuse);
            console.WriteLineAndLog(result.Success
                ? Txt.I(
                    $"Cluster restore completed. ",
                    $"{(result.TablespaceFallbackUsed ? "Tablespace fallback used. " : string.Empty)}",
                    $"Elapsed {result.Elapsed}.")
                : Txt.I(
                    $"FAILURE: Cluster restore failed. ",
                    $"Elapsed {result.Elapsed}."));
        }

        /// <summary>
        /// Restores databases from the database backup file paths.
        /// </summary>
        private async Task RestoreDatabasesAsync(
            CustomDatabaseConnectionInfo connectionInfo,
            IList<string> databaseBackupFilePaths,
            bool allowDatabaseOverwrite)
        {
            // The count header is printed only for more than one database, and only to the
            // console, not to the log.
            if (databaseBackupFilePaths.Count > 1)
            {
                console.WriteLine(Txt.I($"Restoring {databaseBackupFilePaths.Count} databases..."));
            }

            // Restores run one after another, each awaited, and a failed result does not stop the
            // loop.
            foreach (string databaseBackupFilePath in databaseBackupFilePaths)
            {
                await RestoreDatabaseAsync(connectionInfo, databaseBackupFilePath, allowDatabaseOverwrite);
            }
        }

        /// <summary>
        /// Restores databases from the database backup archive entries, extracting each temporarily.
        /// </summary>
        private async Task RestoreDatabasesAsync(
            CustomDatabaseConnectionInfo connectionInfo,
            IZipArchiveEntryWrapper[] databaseBackupFileEntries,
            bool allowDatabaseOverwrite,
            string extractPath)
        {
            if (databaseBackupFileEntries.Length > 1)
            {
                console.WriteLine(Txt.I($"Restoring {databaseBackupFileEntries.Length} databases..."));
            }

            foreach (IZipArchiveEntryWrapper databaseBackupFileEntry in databaseBackupFileEntries)
            {
                // Each entry is extracted just before its restore and deleted after it, so at most
                // one extracted database file sits in extractPath at a time. For example, three
                // entries give three extract, restore and delete cycles.
                using (ITemporarilyExtractedFile extractedFile = databaseBackupFileEntry.ExtractTemporarily(extractPath, fileWrapper))
                {
                    await RestoreDatabaseAsync(connectionInfo, extractedFile.FilePath, allowDatabaseOverwrite);
                }
            }
        }

        /// <summary>
        /// Restores a database from the database backup file path.
        /// </summary>
        private async Task RestoreDatabaseAsync(
            CustomDatabaseConnectionInfo connectionInfo,
            string databaseBackupFilePath,
            bool allowDatabaseOverwrite)
        {
            console.WriteLineAndLog(Txt.I($"Restoring database from '{Path.GetFileName(databaseBackupFilePath)}' ..."));
            DatabaseManagement.Backup.Results.RestoreDatabaseResult result = await databaseBackupService.RestoreDatabaseAsync(connectionInfo, databaseBackupFilePath, allowDatabaseOverwrite);
            // The overwrite note appears only on success when overwriting was allowed and the
            // database existed. The already-exists note appears only on failure when overwriting
            // was not allowed and the database existed.
            console.WriteLineAndLog(result.Success
                ? Txt.I(
                    $"Database restore completed. ",
                    $"{(allowDatabaseOverwrite && result.DatabaseAlreadyExisted ? "Database overwritten. " : string.Empty)}",
                    $"{(result.PostProcessingFailed ? "Post-processing failed. " : string.Empty)}",
                    $"Elapsed {result.Elapsed}.")
                : Txt.I(
                    $"FAILURE: Database restore failed. ",
                    $"{(!allowDatabaseOverwrite && result.DatabaseAlreadyExisted ? "Database already exists. " : string.Empty)}",
                    $"Elapsed {result.Elapsed}."));
        }

        /// <summary>
        /// Prints the backup files that will be used for the restore.
        /// </summary>
        private void PrintTargetedBackupFiles(string[] backupFiles, CommandLine.Parameters parameters)
        {
            // An empty list aborts with an exception before anything is printed or restored.
            if (!backupFiles.Any())
            {
                throw new OperationFailedException($"No backup files found in archive. Aborting.");
            }

            console.WriteLine();
            // The heading depends only on whether files were given explicitly; directory and
            // archive runs both use the archive wording.
            console.WriteLine(
                parameters.Restore.BackupFiles.HasValue
                    ? "The following backup files were specified:"
                    : "The following backup files were found in archive:");
            foreach (string backupFile in backupFiles)
            {
                console.WriteLine(Txt.I($"  {Path.GetFileName(backupFile)}"));
            }
            console.WriteLine();

            // With NoPrompt set, the warning and the confirmation are skipped and the restore goes
            // ahead.
            if (parameters.NoPrompt)
            {
                return;
            }

            console.WriteLine("Make sure to only use backup files from trusted sources, as restoring malicious backup files may compromise your system security.");
            console.WriteLine();
            // Offers y or n with n as the default option; only n aborts, by throwing, which stops
            // RestoreAsync before any restore starts.
            char answer = console.ReadOption("Continue and restore the listed backups?", ['y', 'n'], defaultOption: 'n');
            if (answer == 'n')
            {
                throw new OperationFailedException("Aborted based on user input");
            }
        }
    }
}
