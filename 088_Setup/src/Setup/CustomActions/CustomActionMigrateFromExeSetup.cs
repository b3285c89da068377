/*
 * Moves a machine from an older EXE-based installation to this MSI.
 * SanityChecksSetupShouldBeAllowed reads the old uninstall entry under the 64-bit HKLM view. It
 * publishes the previous version, app name, installer type and flags as session properties for
 * later conditions. The other actions read CustomActionData and change the machine: they delete or
 * rewrite the old uninstall key and hide it with SystemComponent. They also remove old start menu
 * folders and old program folders, keeping the folders still needed in the legacy single-folder
 * layout. Most actions stop with NotExecuted or Failure when SETUPID is not a GUID.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Microsoft.Win32;
using Setup.CustomActions.Extensions;
using Setup.CustomActions.LatestVersion;
using Setup.CustomActions.Util;
using WixToolset.Dtf.WindowsInstaller;

namespace Setup.CustomActions
{
    public static class CustomActionMigrateFromExeSetup
    {

        /// <summary>
        /// Formatted with the setup GUID in braces form ("B"), giving Uninstall\{guid}_is1, the old
        /// uninstall entry's key.
        /// </summary>
        private const string RegistryUninstallExeListPath = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\{0}_is1";
        private const string RegistryUninstallListPath = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";

        //Exe Folder Paths
        private const string InstallerPath = @"Installer {0}";
        /// <summary>
        /// Folder name patterns where {0} is a version; version 5.1 gives Core\Server 5.1.
        /// </summary>
        private const string ServerPath = @"Core\Server {0}";
        private const string ClientPath = @"Client {0}";
        private const string ClientCorePath = @"Core\Client {0}";
        /// <summary>
        /// When this file sits directly in the install folder, the install uses the legacy layout.
        /// </summary>
        private const string OldUninstallExePath = "unins000.exe";
        private const string CorePath = "Core";
        private const string ClientLatestPath = "Client Latest";
        private const string ComponentsPath = "Components";
        private const string SecureEntryPath = "Secure Entry";

        //Exe Registry Values
        private const string SetupType = "Inno Setup: Setup Type";
        /// <summary>
        /// Value names read from the old uninstall key; a non-empty setup type value is what marks
        /// an existing EXE install.
        /// </summary>
        private const string DisplayVersion = "DisplayVersion";
        private const string DisplayAppName = "DisplayAppName";
        private const string SystemComponent = "SystemComponent";

        /// <summary>
        /// Receives "true" or "false" in lower case.
        /// </summary>
        private const string IsUpgradingFromPro = "PREVIOUSISPRO";

        /// <summary>
        /// Removes Exe Values: DisplayVersion, DisplayAppName, SystemComponent and Exe-Install-folder.
        /// </summary>
        [CustomAction]
        public static ActionResult RemoveRegistryExeValues(Session session)
        {
            // ToString("B") reproduces the braces form used in the uninstall key name.
            if (Guid.TryParse(session.CustomActionData["SETUPID"], out Guid setupGuid))
            {
                session.DeleteRegistryKey(RegistryUninstallListPath, setupGuid.ToString("B") + "_is1");

                // This is not a legacy installer registry key but as a part of the installer feature we need to delete it and restore it at rollback.
                session.DeleteRegistryKeyAtLevel(RegistryPaths.AcsStationRegPath, RegistryHive.LocalMachine);

                return ActionResult.Success;
            }

            // A SETUPID that is not a GUID gives NotExecuted rather than Failure.
            return ActionResult.NotExecuted;
        }

        /// <summary>
        /// Checks that update is possible. If manual uninstallation is needed, or two versions of the same type are in use, update is not possible.
        /// Gathers version, appname and installer type information from the registry.
        /// </summary>
        [CustomAction]
        public static ActionResult SanityChecksSetupShouldBeAllowed(Session session)
        {
            // Reads SETUPID from the session properties, whereas the other actions read it from
            // CustomActionData.
            if (Guid.TryParse(session["SETUPID"], out Guid setupGuid))
            {
                var exeValues = GetAllExeValuesFromUninstallList(string.Format(CultureInfo.InvariantCulture, CustomActionMigrateFromExeSetup.RegistryUninstallExeListPath, setupGuid.ToString("B")));
                // Missing values fall back to an empty version, a null app name and an empty setup
                // type; later checks treat empty as no EXE install.
                var exeVersion = exeValues.TryGetValue(CustomActionMigrateFromExeSetup.DisplayVersion, out var value) ? value : string.Empty;

                session.Log("Exe version found: " + exeVersion);

                var exeAppName = exeValues.TryGetValue(CustomActionMigrateFromExeSetup.DisplayAppName, out var appValue) ? appValue : null;

                session.Log("Exe app name found: " + (exeAppName ?? string.Empty));
                session["PREVIOUSINSTALLEDVERSION"] = exeVersion;
                session["PREVIOUSINSTALLEDAPPNAME"] = exeAppName ?? session["APPNAMESTATION"];

                var incomingVersion = session["VersionName"];
                var incomingInstallerType = session["INSTALLERTYPE"];

                var existingInstallerType = exeValues.TryGetValue(CustomActionMigrateFromExeSetup.SetupType, out var typeValue) ? typeValue : string.Empty;

                session.Log("Incoming version:'" + incomingVersion + "' with type '" + incomingInstallerType + "', installed version:'" + exeVersion + "'");

                // bool.ToString gives True or False, which is lowered here to true or false.
                session[IsUpgradingFromPro] = VersionComparer.IsProVersion(exeVersion).ToString().ToLowerInvariant();

                if (!string.IsNullOrEmpty(existingInstallerType))
                {
                    session["EXEINSTALLED"] = "1";

                    // Runs only when both types are known and differ, ignoring case. An incoming
                    // type of exactly "Client" records the existing type as Full; any other
                    // incoming type records Client. Example: existing Full and incoming client are
                    // equal ignoring case, so nothing is set.
                    if (!string.IsNullOrEmpty(incomingInstallerType) && !string.Equals(incomingInstallerType, existingInstallerType, StringComparison.InvariantCultureIgnoreCase))
                    {
                        if (incomingInstallerType == "Client")
                        {
                            session["EXISTINGINSTALLERTYPE"] = "Full";
                        }
                        else
                        {
                            session["EXISTINGINSTALLERTYPE"] = "Client";
                        }
                    }
                }

                // Set only when both versions are non-empty and VersionComparer.IsUpdateAvailable
                // returns true for (incoming, installed) in that order.
                if (!string.IsNullOrEmpty(incomingVersion) && !string.IsNullOrEmpty(exeVersion) && VersionComparer.IsUpdateAvailable(incomingVersion, exeVersion))
                {
                    session["ExistingInstallerIsNewer"] = "true";
                }

                // Any previously installed version sets RUNDBMAINTAINER, whatever the installer
                // type.
                if (!string.IsNullOrEmpty(exeVersion))
                {
                    session["RUNDBMAINTAINER"] = "true";
                }
                return ActionResult.Success;
            }

            return ActionResult.NotExecuted;
        }

        /// <summary>
        /// Handles registry paths after removing Exe-Values. Sets SystemComponent key to 1 to make EXE-installations invisble affer update (core + client),
        /// and moves Exe-Install key to Msi-DowngradefromExe key to make msi upgrade via new GUID possible.
        /// </summary>
        [CustomAction]
        public static ActionResult HandleAndGetExeSetupValues(Session session)
        {
            // Multi-client runs skip all registry work and still report Success.
            if (string.Equals(session.CustomActionData["MULTICLIENT"], "1", System.StringComparison.InvariantCultureIgnoreCase))
            {
                return ActionResult.Success;
            }

            try
            {
                if (!Guid.TryParse(session.CustomActionData["SETUPID"], out Guid setupGuid))
                {
                    return ActionResult.NotExecuted;
                }

                // Uses the same braces form as SanityChecksSetupShouldBeAllowed when it reads the
                // key.
                var setupGuidString = setupGuid.ToString("B");
                var setupUninstallKey = string.Format(CultureInfo.InvariantCulture, CustomActionMigrateFromExeSetup.RegistryUninstallExeListPath, setupGuidString);

                //Remove old registryKey
                session.DeleteRegistryKeyAtLevel(string.Format(CultureInfo.InvariantCulture, CustomActionMigrateFromExeSetup.RegistryUninstallExeListPath, setupGuidString), RegistryHive.LocalMachine);

                //write the moved key
                session.WriteKeyToRegistry(CustomActionMigrateFromExeSetup.RegistryUninstallListPath, setupGuidString + "_is1");

                if (!string.Equals(session.CustomActionData["MULTICLIENT"], "1", StringComparison.InvariantCultureIgnoreCase))
                {
                    // A DWORD SystemComponent of 1 hides an uninstall entry from the Windows list
                    // of installed programs. It is written after the key has been recreated above.
                    session.WriteValueToRegistry(setupUninstallKey, CustomActionMigrateFromExeSetup.SystemComponent, 1, RegistryValueKind.DWord);
                }

                return ActionResult.Success;
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                // Any non-fatal registry error fails the action, with the exception logged.
                session.Log($"Error in {nameof(HandleAndGetExeSetupValues)}: {ex}");
                return ActionResult.Failure;
            }
        }

        /// <summary>
        /// Removes old Installer/Core-folder from Exe-installation.
        /// This will not touch Client folder, since it's needed for reinstall in-place. During MSIinstall, the client folder will be removed
        /// </summary>
        [CustomAction]
        public static ActionResult RemoveOldExeFiles(Session session)
        {
            // Runs before the SETUPID check, so start menu folders are removed even when the
            // action then fails.
            ShortCutCleanup(session);

            if (Guid.TryParse(session.CustomActionData["SETUPID"], out Guid setupGuid))
            {
                var installFolder = session.CustomActionData["INSTALLFOLDER"];
                var version = session.CustomActionData["PREVIOUSINSTALLEDVERSION"];

                // Support the legacy folder structure, where all folders are placed under one folder.
                if (CustomActionMigrateFromExeSetup.IsLegacyFolderStructure(installFolder))
                {
                    // In the legacy layout, the whole install folder is deleted except the
                    // exception list, and the versioned removals below are skipped.
                    CustomActionMigrateFromExeSetup.RemoveLegacyFolderStructureAndFile(installFolder, session);
                    return ActionResult.Success;
                }
                else if (!string.IsNullOrEmpty(version))
                {
                    // Paths get an explicit separator. With version 5.1 they are Client 5.1,
                    // Core\Client 5.1, Installer 5.1 and Core\Server 5.1 under the install folder.
                    var exeClientPath = installFolder + Path.DirectorySeparatorChar + string.Format(CultureInfo.InvariantCulture, CustomActionMigrateFromExeSetup.ClientPath, version); //for "Client 1.x"
                    var exeClientCorePath = installFolder + Path.DirectorySeparatorChar + string.Format(CultureInfo.InvariantCulture, CustomActionMigrateFromExeSetup.ClientCorePath, version); //for "Core/Client 2.x"
                    var exeInstallerPath = installFolder + Path.DirectorySeparatorChar + string.Format(CultureInfo.InvariantCulture, CustomActionMigrateFromExeSetup.InstallerPath, version);
                    var exeServerPath = installFolder + Path.DirectorySeparatorChar + string.Format(CultureInfo.InvariantCulture, CustomActionMigrateFromExeSetup.ServerPath, version);

                    CustomActionMigrateFromExeSetup.RemoveDirectoryIfItExists(exeClientPath, session);
                    CustomActionMigrateFromExeSetup.RemoveDirectoryIfItExists(exeClientCorePath, session);
                    CustomActionMigrateFromExeSetup.RemoveDirectoryIfItExists(exeInstallerPath, session);
                    CustomActionMigrateFromExeSetup.RemoveDirectoryIfItExists(exeServerPath, session);

                    return ActionResult.Success;
                }
            }

            // Failure when SETUPID is not a GUID, or when the layout is not legacy and no previous
            // version is known.
            return ActionResult.Failure;
        }
        /// <summary>
        /// Uses the incoming VersionName, so the current version's Client and Installer folders are
        /// kept along with the fixed exceptions.
        /// </summary>
        private static void RemoveLegacyFolderStructureAndFile(string installFolder, Session session)
        {
            session.Log("Legacy folder structure detected, will attempt to delete old files.");
            var currentVersion = session.CustomActionData["VersionName"];
            var exceptions = GetFolderExceptions(installFolder, currentVersion);

            RemoveDirectoryIfItExists(installFolder, session, exceptions);
        }

        private static bool IsLegacyFolderStructure(string installFolder)
        {
            // Plain concatenation, so installFolder must end with a separator for this to probe
            // inside the folder.
            return System.IO.File.Exists(installFolder + CustomActionMigrateFromExeSetup.OldUninstallExePath);
        }

        /// <summary>
        /// Opens the 64-bit registry view explicitly, so a 32-bit host still reads the 64-bit
        /// Uninstall key. Non-string values become null through the as cast, and a missing key
        /// gives an empty dictionary.
        /// </summary>
        private static IDictionary<string, string> GetAllExeValuesFromUninstallList(string registryPath)
        {
            var exeValues = new Dictionary<string, string>();
            using (var baseHklm64 = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
            using (var hklm64 = baseHklm64.OpenSubKey(registryPath))
            {
                if (hklm64 == null)
                {
                    return exeValues;
                }

                foreach (var value in hklm64.GetValueNames())
                {
                    if (!exeValues.ContainsKey(value))
                    {
                        exeValues.Add(value, hklm64.GetValue(value) as string);
                    }
                }
            }

            return exeValues;
        }

        /// <summary>
        /// Deletes depth-first, sparing direct children whose path exactly matches an entry in
        /// exceptions, as returned by Directory.GetDirectories (parent path joined with the folder
        /// name). If any direct child is spared, this folder's own files are deleted one by one and
        /// the folder stays; otherwise the folder is removed recursively.
        /// </summary>
        private static void DeleteDirectory(string path, Session session, string[] exceptions = null)
        {
            string[] directories = Directory.GetDirectories(path);

            var filesInFolder = false;
            foreach (string directory in directories)
            {
                if (exceptions != null && exceptions.Contains(directory))
                {
                    filesInFolder = true;
                    continue;
                }

                DeleteDirectory(directory, session, exceptions);
            }

            try
            {
                if (filesInFolder)
                {
                    DeleteFilesIndividually(path, session, exceptions);
                }
                else
                {
                    Directory.Delete(path, true);
                }
            }

            catch (Exception ex) when (ex.IsNotFatal()) //if we don't have sufficient rights to remove the root, try to remove files individually.
            {
                // If the recursive delete fails, this folder's files are deleted one by one;
                // subfolders already handled above are not tried again.
                session.Log("You are not allowed to remove some of the files in " + path + ", trying to remove them individually");

                DeleteFilesIndividually(path, session, exceptions);
            }
        }

        /// <summary>
        /// Deletes only files directly in path and skips exceptions; a file that cannot be deleted
        /// is logged and the loop continues.
        /// </summary>
        private static void DeleteFilesIndividually(string path, Session session, string[] exceptions = null)
        {
            foreach (string file in Directory.GetFiles(path))
            {
                if (exceptions != null && exceptions.Contains(file))
                {
                    continue;
                }

                try
                {
                    File.Delete(file);
                }

                catch (Exception ex) when (ex.IsNotFatal())
                {
                    session.Log($"Couldn't remove {file} in {path},{ex}");
                }
            }
        }

        /// <summary>
        /// A missing path is only logged and is never treated as an error.
        /// </summary>
        private static void RemoveDirectoryIfItExists(string path, Session session, string[] exceptions = null)
        {
            session.Log("Trying to remove " + path);
            if (Directory.Exists(path))
            {
                session.Log("Removing " + path);

                DeleteDirectory(path, session, exceptions);

                session.Log("Finished removing " + path);
            }
            else
            {
                session.Log("Couldn't find " + path);
            }
        }

        /// <summary>
        /// No separator is inserted: an install folder ending in a separator, with ClientPath and
        /// version 5.1, gives that folder followed by Client 5.1.
        /// </summary>
        private static string BuildPath(string installFolder, string additionalPath, string versionNumber)
        {
            return installFolder + string.Format(CultureInfo.InvariantCulture, additionalPath, versionNumber);
        }

        /// <summary>
        /// These paths are built by direct concatenation, so they match GetDirectories output only
        /// when installFolder ends with a separator.
        /// </summary>
        private static string[] GetFolderExceptions(string installFolder, string currentVersion)
        {
            var currentClientFolder = BuildPath(installFolder, CustomActionMigrateFromExeSetup.ClientPath, currentVersion);
            var latestClientFolder = installFolder + CustomActionMigrateFromExeSetup.ClientLatestPath;
            var componentsFolder = installFolder + CustomActionMigrateFromExeSetup.ComponentsPath;
            var coreFolder = installFolder + CustomActionMigrateFromExeSetup.CorePath;
            var installerFolder = BuildPath(installFolder, CustomActionMigrateFromExeSetup.InstallerPath, currentVersion);
            var secureEntryfolder = installFolder + CustomActionMigrateFromExeSetup.SecureEntryPath;
            return new[]
            {
                currentClientFolder, latestClientFolder, componentsFolder, coreFolder, installerFolder, secureEntryfolder
            };
        }

        /// <summary>
        /// Works under the all-users Start Menu. The Latest and tools subfolders are removed before
        /// their parent folder, and each removal allows for a folder that is already missing.
        /// </summary>
        private static void ShortCutCleanup(Session session)
        {
            var commonStartMenuFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonStartMenu);
            var stationStartMenuFolderPath = Path.Combine(commonStartMenuFolder, "Programs\\Northwind Camera Station");
            var clientStartMenuFolderPath = Path.Combine(commonStartMenuFolder, "Programs\\Northwind Camera Station Client");
            var latestVersionFolderPath = Path.Combine(stationStartMenuFolderPath, "Latest");
            var toolsFolderPath = Path.Combine(stationStartMenuFolderPath, "Northwind Camera Station Tools");

            RemoveDirectoryIfItExists(latestVersionFolderPath, session);
            RemoveDirectoryIfItExists(toolsFolderPath, session);

            RemoveDirectoryIfItExists(stationStartMenuFolderPath, session);
            RemoveDirectoryIfItExists(clientStartMenuFolderPath, session);
        }
    }
}
