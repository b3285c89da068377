/*
 * Unpacks the bundled OfflineHelp.zip for two installer contexts. For the client, the zip is read
 * from the help folder and extracted into that same folder. For service control, the zip comes
 * from a temp folder and goes into a separate help folder that is first deleted and then
 * recreated. All folder paths come from CustomActionData. Each file step runs through a Try helper
 * that logs any non-fatal exception and returns false, and both actions stop with Failure at the
 * first false. On success the zip is deleted, and for service control the whole temp folder is
 * deleted too.
 */
using System;
using System.IO;
using System.IO.Compression;
using WixToolset.Dtf.WindowsInstaller;

namespace Setup.CustomActions
{
    /// <summary>
    /// Custom action to extract .zip file.
    /// </summary>
    ///
    /// We separated the custom action for help client and service control as it is not very straightforward to manage a custom action
    /// that is executed on both privileged and unprivileged MSI.
    public static class CustomActionExtractOfflineHelpZipFile
    {
        /// <summary>
        /// CustomActionData keys whose values are folder paths; the zip is expected at that folder
        /// followed by \OfflineHelp.zip.
        /// </summary>
        private const string HelpFolder = "HELPFOLDER";
        private const string ServiceControlHelpFolder = "SERVICECONTROLHELPFOLDER";
        private const string ServiceControlTempFolder = "SERVICECONTROLTEMPFOLDER";

        /// <summary>
        /// Attempts to read .zip file in client's help folder and extract it to the same folder.
        /// </summary>
        [CustomAction]
        public static ActionResult ExtractOfflineHelpClient(Session session)
        {
            // The session is disposed when the action ends, so it must not be used after this
            // block.
            using (session)
            {
                string zipFilePath = session.CustomActionData[HelpFolder] + "\\OfflineHelp.zip";

                string clientHelpFolderPath = session.CustomActionData[HelpFolder];
                try
                {
                    // A missing folder is created and the zip existence check is skipped, so the
                    // result then depends on TryExtractToDirectory.
                    if (!Directory.Exists(clientHelpFolderPath))
                    {
                        session.Log("ExtractOfflineHelpClient: Creating new version help folder: " + clientHelpFolderPath);
                        Directory.CreateDirectory(clientHelpFolderPath);
                    }
                    else if (!File.Exists(zipFilePath))
                    {
                        session.Log("ExtractOfflineHelpClient: Failed to extract zip file, zip file does not exist in help folder: " + zipFilePath);
                        return ActionResult.Failure;
                    }
                }
                catch (Exception ex) when (ex.IsNotFatal())
                {
                    session.Log($"{nameof(ExtractOfflineHelpClient)}: Failed to extract zip file: {ex}");
                    return ActionResult.Failure;
                }

                session.Log("ExtractOfflineHelpClient: Extracting zip file to help folder...");

                // The helper takes the destination folder first and the zip path second.
                if (!TryExtractToDirectory(session, clientHelpFolderPath, zipFilePath))
                {
                    return ActionResult.Failure;
                }

                // The zip is deleted only after a successful extraction, so a failed extraction
                // leaves it in place.
                if (!TryRemoveZipFile(session, zipFilePath))
                {
                    return ActionResult.Failure;
                }

                return ActionResult.Success;
            }
        }

        /// <summary>
        /// Attempts to read .zip file in service control's common appdata temp folder and extract it to server's common appdata help folder.
        /// </summary>
        [CustomAction]
        public static ActionResult ExtractOfflineHelpServiceControl(Session session)
        {
            using (session)
            {
                string sourcePath = session.CustomActionData[ServiceControlTempFolder] + "\\OfflineHelp.zip";
                string destinationPath = session.CustomActionData[ServiceControlHelpFolder];

                try
                {
                    // The old help folder is removed first, because
                    // ZipFile.ExtractToDirectory(string, string) throws IOException when a target
                    // file already exists. Because of the &&, TryRemoveFolder runs only when the
                    // folder exists.
                    if (Directory.Exists(destinationPath) && !TryRemoveFolder(session, destinationPath))
                    {
                        session.Log("ExtractOfflineHelpServiceControl: Failed to delete previous version help folder: " + destinationPath);
                        return ActionResult.Failure;
                    }
                    else if (!File.Exists(sourcePath))
                    {
                        // A missing zip fails the action before any new help folder is created.
                        session.Log("ExtractOfflineHelpServiceControl: Failed to extract zip file to help folder, zip file does not exist in temp folder: " + sourcePath);
                        return ActionResult.Failure;
                    }

                    session.Log("ExtractOfflineHelpServiceControl: Creating new version help folder: " + destinationPath);
                    // CreateDirectory also creates any missing parent folders.
                    Directory.CreateDirectory(destinationPath);
                }
                catch (Exception ex) when (ex.IsNotFatal())
                {
                    session.Log($"{nameof(ExtractOfflineHelpServiceControl)}: Failed to extract zip file: {ex}");
                    return ActionResult.Failure;
                }

                if (!TryExtractToDirectory(session, destinationPath, sourcePath))
                {
                    return ActionResult.Failure;
                }

                if (!TryRemoveZipFile(session, sourcePath))
                {
                    return ActionResult.Failure;
                }

                // Delete temp help folder
                string tempFolderPath = session.CustomActionData[ServiceControlTempFolder] ?? "";
                // The temp folder is deleted recursively only after the zip inside it is gone. A
                // null key becomes an empty path, which Directory.Delete rejects, so the action
                // then returns Failure.
                if (!TryRemoveFolder(session, tempFolderPath))
                {
                    return ActionResult.Failure;
                }

                return ActionResult.Success;
            }
        }

        /// <summary>
        /// Turns any non-fatal extraction exception into a logged false, so callers only check the
        /// return value.
        /// </summary>
        private static bool TryExtractToDirectory(Session session, string folderPath, string zipFilePath)
        {
            try
            {
                ZipFile.ExtractToDirectory(zipFilePath, folderPath);
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                session.Log("TryExtractToDirectory: Failed to extract zip file " + zipFilePath + $" to file path: {folderPath}: {ex}");
                return false;
            }

            session.Log("TryExtractToDirectory: Successfully extracted zip file: " + zipFilePath);

            return true;
        }

        /// <summary>
        /// File.Delete does not throw when the file is missing but its folder exists, so that case
        /// also returns true.
        /// </summary>
        private static bool TryRemoveZipFile(Session session, string file)
        {
            try
            {
                File.Delete(file);
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                session.Log($"{nameof(TryRemoveZipFile)}: Failed to delete zip file {file}: {ex}");
                return false;
            }

            session.Log("TryRemoveZipFile: Successfully deleted zip file: " + file);

            return true;
        }

        /// <summary>
        /// Deletes the folder with all its files and subfolders; a missing folder throws
        /// DirectoryNotFoundException and yields false.
        /// </summary>
        private static bool TryRemoveFolder(Session session, string folder)
        {
            try
            {
                Directory.Delete(folder, true);
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                session.Log($"{nameof(TryRemoveFolder)}: Failed to delete folder: {ex}");
                return false;
            }

            session.Log("TryRemoveFolder: Successfully deleted folder: " + folder);

            return true;
        }
    }
}
