/*
 * Installs or upgrades the component as a transaction with rollback. The previous program files
 * directory is zipped to a temp file, the service is removed, and new files are extracted from
 * files.zip next to the entry assembly. Old data is then migrated, data folders are created, the
 * service is re-registered and the new install location is recorded. On any failure inside the
 * main block, the zipped copy is extracted back to the previous location and the service is
 * reinstalled. The temp zip is always deleted, and the old program files directory is removed only
 * after success.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using SmartSearchCore.Libs.Logger;
using SmartSearchCore.Libs.Service;
using SmartSearchCore.Libs.Utils;

namespace SmartSearchCore.Libs.Install
{
    public class Installer : IInstaller
    {
        private readonly ILogger<Installer> logger;
        private readonly IWindowsService windowsService;
        private readonly ServiceConfig serviceConfig;

        public Installer(ILogger<Installer> logger, IWindowsService windowsService, ServiceConfig serviceConfig)
        {
            this.logger = logger;
            this.windowsService = windowsService;
            this.serviceConfig = serviceConfig;
        }

        /// <summary>
        /// Returns 0 on success. Any failure in the guarded block is logged, rolled back and
        /// rethrown as InstallException rather than returned as a code.
        /// </summary>
        public int Install()
        {
            logger.LogInformation($"Install...");

            // Where the last install went: the path stored in the installation info file, or the
            // legacy program files path if no such file exists. The backup is taken from this
            // location and restored to it.
            var previousInstallationPath = GetPreviousInstallationPath();
            var tempProgramFilesPath = BackupProgramFiles(previousInstallationPath);

            serviceConfig.UpdateServiceConfig();

            try
            {
                // Only ServiceException is swallowed here, so a missing or already removed service
                // does not abort a fresh install.
                UninstallWindowsService();

                try
                {
                    FileUtils.TryDeleteDirectory<Installer>(previousInstallationPath, logger);
                }
                catch (Exception e)
                {
                    logger.LogWarning($"Delete old program files failed: {e}");
                }

                // MigrateOldFileStructure must run before CreateOrUpdateProgramData, because
                // creating ComponentDataPath first would make the migration treat itself as
                // already done and skip moving the old data.
                CreateProgramFiles(GetPathToPackagedFile("files.zip"), Constants.ComponentProgramFilesPath);
                MigrateOldFileStructure();
                CreateOrUpdateProgramData();
                InstallWindowsService();
                // Written last, so the info file only points to the new location once everything
                // before it has succeeded.
                WriteInstallationPath();
            }
            catch (Exception e)
            {
                var message = $"Install failed: {e}";
                logger.LogError(message);
                // Puts the zipped previous files back at the previous location, not at the new
                // ComponentProgramFilesPath.
                Restore(tempProgramFilesPath, previousInstallationPath);
                throw new InstallException(message, e);
            }
            finally
            {
                DeleteBackupProgramFiles(tempProgramFilesPath);
            }

            // Runs only after success. When the previous path came from the info file, the legacy
            // directory may still exist separately and is cleared here.
            if (Directory.Exists(Constants.OldComponentProgramFilesPath))
            {
                FileUtils.TryDeleteDirectory<Installer>(Constants.OldComponentProgramFilesPath, logger);
            }

            logger.LogInformation("Install complete!");

            return ExitCodes.Success;
        }

        /// <summary>
        /// backupFilePath is null when nothing existed to back up, and then neither the service nor
        /// any files are touched. A failed extraction is only logged, so the service is still
        /// reinstalled.
        /// </summary>
        private void Restore(string backupFilePath, string programFilesPath)
        {
            logger.LogInformation("Restore backup: " + backupFilePath);
            if (backupFilePath == null)
            {
                logger.LogDebug("Nothing to restore");
                return;
            }

            UninstallWindowsService();

            try
            {
                CreateProgramFiles(backupFilePath, programFilesPath);
            }
            catch (Exception e)
            {
                logger.LogWarning($"Restore backup failed: {e}");
            }

            InstallWindowsService();
        }

        private void CreateProgramFiles(string zipFileName, string programFilesPath)
        {
            try
            {
                // The target is cleared first because ZipFile.ExtractToDirectory throws
                // IOException if a file it would write already exists. A failed delete is only a
                // warning, so extraction may then fail on leftovers and abort the install.
                FileUtils.TryDeleteDirectory<Installer>(programFilesPath, logger);
            }
            catch (Exception e)
            {
                logger.LogWarning($"Delete program files failed: {e}");
            }

            logger.LogInformation("Create: " + programFilesPath);
            FileUtils.CreateOrUpdateDirectoryWithAdminSecurity<Installer>(programFilesPath, logger);

            logger.LogInformation("Extract '" + zipFileName + "' to '" + programFilesPath + "'");
            ZipFile.ExtractToDirectory(zipFileName, programFilesPath);
        }

        private void CreateOrUpdateProgramData()
        {
            logger.LogInformation("Create: " + Constants.ComponentProgramDataPath);
            FileUtils.CreateOrUpdateDirectoryWithAdminSecurity<Installer>(Constants.ComponentProgramDataPath, logger);

            FileUtils.CreateOrUpdateDirectoryWithAdminSecurity<Installer>(Constants.ComponentDataPath, logger);
            FileUtils.CreateOrUpdateDirectoryWithAdminSecurity<Installer>(Constants.ComponentMediaPath, logger);
            FileUtils.CreateOrUpdateDirectoryWithAdminSecurity<Installer>(Constants.ComponentLogsPath, logger);
            FileUtils.CreateOrUpdateDirectoryWithAdminSecurity<Installer>(Constants.ComponentConfigPath, logger);
            FileUtils.CreateOrUpdateDirectoryWithAdminSecurity<Installer>(Constants.ComponentModelsPath, logger);

            FileUtils.TryDeleteFile<Installer>(Constants.OldFreeTextModelsHashFilePath, logger);

            if (NvrUtils.IsGpuNvr<Installer>(logger))
            {
                FileUtils.CreateOrUpdateDirectoryWithAdminSecurity<Installer>(Constants.NvrGpuDataPath, logger);
            }
        }

        /// <summary>
        /// Moves the legacy program data tree into the new program data location once. It does
        /// nothing if the legacy tree is absent or if ComponentDataPath already exists.
        /// </summary>
        private void MigrateOldFileStructure()
        {
            logger.LogInformation("Migrating from old file structure...");

            if (!Directory.Exists(Constants.OldComponentProgramDataPath))
            {
                logger.LogWarning($"Nothing to migrate");
                return;
            }

            if (Directory.Exists(Constants.ComponentDataPath))
            {
                logger.LogWarning($"Already migrated");
                return;
            }

            FileUtils.MoveDirectory<Installer>(Constants.OldComponentProgramDataPath, Constants.ComponentProgramDataPath, true, logger);
            FileUtils.TryDeleteDirectory<Installer>(Constants.OldComponentProgramDataPath, logger);
        }

        /// <summary>
        /// Returns the path of a temp zip holding the directory's contents, or null if the
        /// directory does not exist. The null is handled by both Restore and
        /// DeleteBackupProgramFiles.
        /// </summary>
        private string BackupProgramFiles(string programFilesPath)
        {
            logger.LogInformation("Backup: " + programFilesPath);

            if (!Directory.Exists(programFilesPath))
            {
                logger.LogDebug("Nothing to backup");
                return null;
            }

            var zipFilePath = Path.GetTempFileName();
            logger.LogInformation("Create: " + zipFilePath);
            // GetTempFileName creates an empty file to reserve a unique name. It is deleted
            // because ZipFile.CreateFromDirectory throws if the destination file already exists.
            File.Delete(zipFilePath);

            ZipFile.CreateFromDirectory(programFilesPath, zipFilePath);

            return zipFilePath;
        }

        private void DeleteBackupProgramFiles(string backupFilePath)
        {
            logger.LogInformation("Delete backup: " + backupFilePath);

            if (backupFilePath == null)
            {
                logger.LogDebug("Nothing to delete");
                return;
            }

            try
            {
                File.Delete(backupFilePath);
            }
            catch (Exception e)
            {
                logger.LogWarning($"Delete backup failed: {e}");
            }
        }

        /// <summary>
        /// The package is expected in the same directory as the running executable's entry
        /// assembly.
        /// </summary>
        private static string GetPathToPackagedFile(string fileName)
        {
            var entryAssemblyDirectoryPath = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
            return Path.Combine(entryAssemblyDirectoryPath, fileName);
        }

        private void InstallWindowsService()
        {
            logger.LogInformation("Install Windows service");
            windowsService.Install();
        }

        private void UninstallWindowsService()
        {
            logger.LogInformation("Uninstall Windows service");

            try
            {
                windowsService.Uninstall();
            }
            catch (ServiceException e)
            {
                logger.LogWarning($"Uninstall Windows service failed: {e}");
            }
        }

        private static string GetPreviousInstallationPath()
        {
            if (File.Exists(Constants.PreviousInstallationInfoPath))
            {
                return File.ReadAllText(Constants.PreviousInstallationInfoPath);
            }

            return Constants.OldComponentProgramFilesPath;
        }

        /// <summary>
        /// Stores the current program files path as plain text, which GetPreviousInstallationPath
        /// reads back on the next install.
        /// </summary>
        private static void WriteInstallationPath()
        {
            File.WriteAllText(Constants.PreviousInstallationInfoPath, Constants.ComponentProgramFilesPath);
        }
    }
}
