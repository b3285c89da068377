/*
 * Migrates an older installation's data under the ProgramData root. From the folder named after
 * the previous version, it moves top-level files and user settings into Core\Client plus the
 * current version, and client, server and admin logs into their Core log folders. Installation
 * logs go to Installer plus the previous version, under Logs. After all moves the legacy folder is
 * deleted recursively, and admin logs in the Service Control folder get AcsAdmin replaced by
 * AcsServiceControl in their names. Failed file or folder operations are only logged, so the run
 * returns Success whenever the legacy folder exists and NotExecuted when it does not.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.AccessControl;
using WixToolset.Dtf.WindowsInstaller;

namespace Setup.CustomActions.Runners
{
    /// <summary>
    /// Class for copying legacy user settings and log files from older client setup folders to the new folder structure.
    /// </summary>
    public class CopyLegacyUserSettingsAndLogsRunner
    {
        private readonly Session session;
        private readonly string currentVersion;
        private readonly string previousVersion;
        private readonly string programDataRootPath;

        public CopyLegacyUserSettingsAndLogsRunner(Session session, string programDataRootPath, string previousVersion,
            string currentVersion)
        {
            this.session = session;
            this.currentVersion = currentVersion;
            this.previousVersion = previousVersion;
            this.programDataRootPath = programDataRootPath;
        }

        /// <summary>
        /// Migrate user settings and logs
        /// </summary>
        public ActionResult Execute()
        {
            // Example with root R, previous version P and current version C: legacy data is read
            // from R\P and client data goes to R\Core\Client C.
            var legacyPath = Path.Combine(programDataRootPath, previousVersion);
            var newClientPath = Path.Combine(programDataRootPath, "Core");
            Log("Starting to copy user settings and logs from previous version: " + previousVersion);

            if (!Directory.Exists(legacyPath))
            {
                Log("Couldn't find any legacy folder structure at: " + legacyPath + ". Skipping migration");
                return ActionResult.NotExecuted;
            }

            // Server service and admin logs share the source folder DebugLogs\Server and differ
            // only by search pattern; installation logs go to a folder named after the previous
            // version, not the current one.
            string sourceUserSettingsLocation = legacyPath,
                sourceClientUserSettingsLocation = Path.Combine(sourceUserSettingsLocation, "UserSettings"),
                sourceClientLogLocation = Path.Combine(legacyPath, "DebugLogs\\Client"),
                sourceServerAcsLogLocation = Path.Combine(legacyPath, "DebugLogs\\Server"),
                sourceServerAdminLogLocation = Path.Combine(legacyPath, "DebugLogs\\Server"),
                sourceInstallationLogLocation = Path.Combine(legacyPath, "DebugLogs\\Installation"),
                
                // target folder structure in ProgramData after upgrade
                newClientHomePath = Path.Combine(newClientPath, "Client " + currentVersion),
                targetClientSettingsLocation = Path.Combine(newClientPath, "Client " + currentVersion + "\\UserSettings"),
                targetClientLogLocation = Path.Combine(newClientPath, "Client " + currentVersion + "\\Logs"),
                targetServerAcsLogLocation = Path.Combine(newClientPath, "Server\\Logs"),
                targetServerAdminLogLocation = Path.Combine(newClientPath, "Service Control\\Logs"),
                targetInstallationLogLocation =
                    Path.Combine(programDataRootPath, "Installer " + previousVersion + "\\Logs");

            MoveFiles(sourceClientLogLocation, targetClientLogLocation, "*.log");
            // Takes only the files directly in the legacy folder; the folder delete that follows
            // fails while subfolders such as UserSettings remain, which is logged and left to
            // DeleteFiles.
            MoveFiles(sourceUserSettingsLocation, newClientHomePath, "*.*");
            MoveFiles(sourceClientUserSettingsLocation, targetClientSettingsLocation, "*.*");
            // After the AcsService logs are moved, DebugLogs\Server is removed only if nothing
            // else remains in it, so admin logs left there are still found by the next call.
            MoveFiles(sourceServerAcsLogLocation, targetServerAcsLogLocation, "*AcsService*.log");
            MoveFiles(sourceServerAdminLogLocation, targetServerAdminLogLocation, "*AcsAdmin*.log");
            MoveFiles(sourceInstallationLogLocation, targetInstallationLogLocation, "*ACSSetup*.log");
            // The legacy tree is deleted recursively, so any file that failed to move or matched
            // no pattern is removed with it.
            DeleteFiles(legacyPath);
            // Renaming runs after the moves, e.g. x_AcsAdmin_1.log becomes
            // x_AcsServiceControl_1.log in the Service Control logs folder.
            RenameAdminFiles(targetServerAdminLogLocation);
            return ActionResult.Success;
        }

        private void RenameAdminFiles(string newServiceControlPath)
        {
            var adminlocVN = "*AcsAdmin*.log";
            var adminacsNewFiles = GetFilesFromDirectory(newServiceControlPath, adminlocVN);
            if (adminacsNewFiles.Any())
            {
                Log(string.Format("Starting to rename {0} files matching {1}", adminacsNewFiles.Count, adminlocVN));
            }

            foreach (var filePath in adminacsNewFiles)
            {
                var fileInfo = new FileInfo(filePath);
                try
                {
                    // If the new name already exists File.Move throws; the file keeps its old name
                    // and the error is logged.
                    File.Move(fileInfo.FullName, fileInfo.FullName.Replace("AcsAdmin", "AcsServiceControl"));
                }
                catch (Exception ex) when (ex.IsNotFatal())
                {
                    Log("Couldn't rename file " + fileInfo.FullName + ". " + ex.Message);
                }
            }
        }

        private void MoveFiles(string sourcePath, string targetPath, string searchPattern)
        {
            if (Directory.Exists(sourcePath))
            {
                // CreateDirectory does nothing for an existing folder and returns its info either
                // way, so the target exists before any move.
                var targetDirectoryInfo = Directory.CreateDirectory(targetPath);
                var files = GetFilesFromDirectory(sourcePath, searchPattern);

                if (files.Any())
                {
                    Log(string.Format("Starting to move {0} files matching {1}", files.Count, searchPattern));
                }

                foreach (var filePath in files)
                {
                    var fileInfo = new FileInfo(filePath);
                    var destinationPath = Path.Combine(targetDirectoryInfo.FullName, fileInfo.Name);
                    try
                    {
                        // File.Move throws when the destination file exists, so files already in
                        // the target are never overwritten; the source file then stays and is
                        // later deleted with the legacy folder.
                        File.Move(fileInfo.FullName, destinationPath);
                        var targetFileInfo = new FileInfo(destinationPath);
                        // The ACL is read from the moved file at its new location and protected
                        // there, keeping the inherited rules as explicit ones.
                        var accessControl = targetFileInfo.GetAccessControl();
                        accessControl.SetAccessRuleProtection(true, true);
                        targetFileInfo.SetAccessControl(accessControl);
                    }
                    catch (Exception ex) when (ex.IsNotFatal())
                    {
                        Log(string.Format("Couldn't move file {0} to directory {1}. {2}", fileInfo.FullName,
                            destinationPath, ex));
                    }
                }

                try
                {
                    // This delete is not recursive: the source folder is removed only if every
                    // file moved and no subfolder remains.
                    Directory.Delete(sourcePath);
                }
                catch (Exception ex) when (ex.IsNotFatal())
                {
                    Log(string.Format("Couldn't delete folder {0}. {1}", sourcePath, ex));
                }
            }
        }

        private void DeleteFiles(string sourcePath)
        {
            if (Directory.Exists(sourcePath))
            {
                try
                {
                    Directory.Delete(sourcePath, true);
                }
                catch (Exception ex) when (ex.IsNotFatal())
                {
                    Log(string.Format("Couldn't delete files and folder {0}. {1}", sourcePath, ex));
                }
            }
        }

        private IList<string> GetFilesFromDirectory(string directoryPath, string searchPattern)
        {
            try
            {
                // Only the top level is searched; on Windows *.* also matches files without an
                // extension.
                return Directory.GetFiles(directoryPath, searchPattern);
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log("Couldn't get files from " + directoryPath + ". " + ex.Message);
                // An unreadable folder yields an empty list, so callers skip it without logging a
                // move count.
                return new List<string>();
            }
        }

        private void Log(string message)
        {
            // A null session just drops the message.
            session?.Log(message);
        }
    }
}
