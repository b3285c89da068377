/*
 * Performs a full install. It removes any existing Windows service, zips the current program files
 * folder to a temporary backup, and replaces that folder with the contents of files.zip shipped
 * beside the running executable. It then fills in the log path in the service configuration,
 * creates the program data folders restricted to Administrators, and registers the service again.
 * If any step after the backup fails, the old program files are restored from the zip and the
 * service is reinstalled before an InstallException is thrown. The temporary zip is deleted once
 * the steps finish, whether they succeeded or not.
 */
using System.IO;
using System.IO.Compression;
using System;
using System.Reflection;
using System.Security.AccessControl;
using System.Security.Principal;

namespace SmartSearchCore
 {
    public class Installer : IInstaller
    {
        private readonly ILogger<Installer> logger;
        private readonly IWindowsService windowsService;

        #region Constructor

        public Installer(ILogger<Installer> logger, IWindowsService windowsService)
        {
            this.logger = logger;
            this.windowsService = windowsService;
        }

        #endregion

        #region IInstaller implementation

        /// <summary>
        /// Install service. 
        /// </summary>
        /// <returns>0 on success.</returns>
        public int Install()
        {
            logger.LogInformation($"Install...");

            // Uninstalling first also stops a running service, so its files can be deleted. A
            // ServiceException here is only logged.
            UninstallWindowsService();

            // Create backup before installing new files
            var backupFileName = BackupProgramFiles();

            // Install after stopping the service
            try
            {
                // The folder must be gone before extraction, because ZipFile.ExtractToDirectory
                // throws when a target file already exists.
                Utils.TryDeleteDirectory(Constants.PluginProgramFilesPath, logger);
                CreateProgramFiles(GetPathToPackagedFile(Constants.ProgramFilesZipFileName));
                // This must follow extraction, since the configuration file comes out of
                // files.zip.
                UpdateConfigLogpath();
                CreateProgramData();
                InstallWindowsService();
            }
            catch (Exception e)
            {
                // If something goes wrong, try to restore
                var s = $"Install failed: {e}";
                logger.LogError($"{s}");
                // A null backupFileName, meaning no program files existed before, makes Restore do
                // nothing.
                Restore(backupFileName);
                throw new InstallException(s, e);
            }
            finally
            {
                // Runs on success and failure alike; a failed delete is only logged.
                DeleteBackupProgramFiles(backupFileName);
            }

            logger.LogInformation($"Install complete!");
            return 0;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Each step is attempted even when the one before it fails, since delete and extract
        /// errors are only logged. An exception from the final service install, however, leaves
        /// Restore and escapes Install in place of the InstallException.
        /// </summary>
        private void Restore(string backupFilePath)
        {
            logger.LogInformation($"Restore backup: {backupFilePath}");

            if (backupFilePath == null)
            {
                logger.LogDebug($"Nothing to restore");
                return;
            }

            // Removes whatever service the failed attempt registered before the old files come
            // back.
            UninstallWindowsService();

            try
            {
                Utils.TryDeleteDirectory(Constants.PluginProgramFilesPath, logger);
            }
            catch (Exception e)
            {
                logger.LogWarning($"Delete program files failed: {e}");
            }

            try
            {
                CreateProgramFiles(backupFilePath);
            }
            catch (Exception e)
            {
                logger.LogWarning($"Restore backup failed: {e}");
            }

            InstallWindowsService();
        }

        private void CreateProgramFiles(string zipFileName)
        {
            logger.LogInformation($"Create: {Constants.PluginProgramFilesPath}");
            Directory.CreateDirectory(Constants.PluginProgramFilesPath);

            logger.LogInformation($"Extract '{zipFileName}' to '{Constants.PluginProgramFilesPath}'");
            ZipFile.ExtractToDirectory(zipFileName, Constants.PluginProgramFilesPath);
        }

        private void CreateProgramData()
        {
            logger.LogInformation($"Create: {Constants.PluginProgramDataPath}");

            // The parent folder is secured first, then each subfolder. Folders that already exist
            // keep their contents but have their access rules replaced.
            CreateOrUpdateDirectoryWithAdminSecurity(Constants.PluginProgramDataPath);
            CreateOrUpdateDirectoryWithAdminSecurity(Constants.PluginDataPath);
            CreateOrUpdateDirectoryWithAdminSecurity(Constants.PluginMediaPath);
            CreateOrUpdateDirectoryWithAdminSecurity(Constants.PluginLogsPath);
            CreateOrUpdateDirectoryWithAdminSecurity(Constants.PluginConfigPath);
        }

        private string BackupProgramFiles()
        {
            logger.LogInformation($"Backup: {Constants.PluginProgramFilesPath}");

            if (!Directory.Exists(Constants.PluginProgramFilesPath))
            {
                logger.LogDebug($"Nothing to backup");
                // Null tells Restore and DeleteBackupProgramFiles that there is nothing to do.
                return null;
            }

            // GetTempFileName creates an empty file. It is deleted so that CreateFromDirectory,
            // which refuses an existing destination, can write the zip under that unique name.
            var backupFileName = Path.GetTempFileName();
            logger.LogInformation($"Create: {backupFileName}");
            File.Delete(backupFileName);
            ZipFile.CreateFromDirectory(Constants.PluginProgramFilesPath, backupFileName);
            return backupFileName;
        }

        private void DeleteBackupProgramFiles(string backupFilePath)
        {
            logger.LogInformation($"Delete backup: {backupFilePath}");

            if (backupFilePath == null)
            {
                logger.LogDebug($"Nothing to delete");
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

        private string GetPathToPackagedFile(string fileName)
        {
            // Resolves the zip from the entry executable's folder, not from the current directory.
            return Path.Combine(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location), fileName);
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
                // WindowsService.Uninstall stops a running service before unregistering it.
                windowsService.Uninstall();
            }
            catch (ServiceException e)
            {
                logger.LogWarning($"Uninstall Windows service failed: {e}");
            }
        }

        private void CreateOrUpdateDirectoryWithAdminSecurity(string path)
        {
            // Create a security identifier for the built-in Administrators group
            var administratorsSid = new SecurityIdentifier(WellKnownSidType.BuiltinAdministratorsSid, null);

            // Create security permissions that entirely override inherited permissions
            var administratorOnlySecurity = new DirectorySecurity();
            // Passing true shields the folder from inherited rules, and false discards the
            // inherited ones, so only the rule added below applies.
            administratorOnlySecurity.SetAccessRuleProtection(true, false);

            // Create full control rule
            var rule = new FileSystemAccessRule(
                administratorsSid,
                FileSystemRights.FullControl,
                InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit,
                PropagationFlags.None,
                AccessControlType.Allow);
            // The inheritance flags give Administrators full control of subfolders and files
            // created later as well.
            administratorOnlySecurity.AddAccessRule(rule);

            if (Directory.Exists(path))
            {
                logger.LogDebug($"Update with admin security: {path}");
                // This replaces the rules of a folder that survived an earlier install.
                Directory.SetAccessControl(path, administratorOnlySecurity);
            }
            else
            {
                logger.LogDebug($"Create with admin security: {path}");
                Directory.CreateDirectory(path, administratorOnlySecurity);
            }
        }

        private void UpdateConfigLogpath()
        {
            var config = File.ReadAllText(Constants.PluginServiceConfigurationFileName);
            // Replaces every {logpath} placeholder with the logs folder. The file is rewritten
            // even when no placeholder is found.
            config = config.Replace("{logpath}", Constants.PluginLogsPath);
            File.WriteAllText(Constants.PluginServiceConfigurationFileName, config);
        }
        #endregion
    }
}
