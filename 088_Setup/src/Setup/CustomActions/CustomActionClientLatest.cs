/*
 * Two custom actions fill installer properties with client version strings. CalculateClientLatest
 * asks LatestVersionHelper for the latest "Client" version under the Core folder and stores it in
 * CLIENTLATESTVALUE. It skips that lookup for a dev VersionName and falls back to VersionName when
 * the property is still empty. ReadClientLatest reads the versions of acsclient.exe in
 * INSTALLFOLDER\Client Latest and keeps one only when a matching "Client <version>" folder exists
 * under COMMONAPPDATACOREFOLDER; otherwise PREVIOUSCLIENTLATEST takes PREVIOUSVERSION. Exceptions
 * accepted by IsNotFatal are logged and swallowed, and both actions return Success whenever they
 * return.
 */
namespace Setup.CustomActions
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.IO;
    using Setup.CustomActions.LatestVersion;
    using WixToolset.Dtf.WindowsInstaller;

    public static class CustomActionClientLatest
    {
        private const string CoreFolderKey = "Core";
        private const string CommonAppCoreFolderKey = "COMMONAPPDATACOREFOLDER";
        private const string ClientFolderNamePart = "Client";
        private const string ClientLatestFolderNamePart = "Client Latest";
        private const string ClientExeName = "acsclient.exe";

        [CustomAction]
        public static ActionResult CalculateClientLatest(Session session)
        {
            var versionToBeInstalled = session["VersionName"];

            // For a dev version CLIENTLATESTVALUE is not touched here, so only the fallback below
            // can set it.
            if (VersionComparer.IsDevVersion(versionToBeInstalled))
            {
                session.Log("CustomActionClientLatest: Incoming installer is dev, skipping calculating client latest.");
            }
            else
            {
                var clientLatestVersion = GetClientLatestVersionOrNull(session);

                // A null or whitespace result leaves any existing CLIENTLATESTVALUE untouched.
                if (!string.IsNullOrWhiteSpace(clientLatestVersion))
                {
                    session.Log($"CustomActionClientLatest: Found latest client version '{clientLatestVersion}' for CLIENTLATESTVALUE.");
                    session["CLIENTLATESTVALUE"] = clientLatestVersion;
                }
            }

            // Runs after both branches. A value already in CLIENTLATESTVALUE, whether found above
            // or set before the action, is kept; only an empty property receives the version being
            // installed.
            if (string.IsNullOrEmpty(session["CLIENTLATESTVALUE"]))
            {
                session.Log($"CustomActionClientLatest: Using version to be installed '{versionToBeInstalled}' as fallback value for CLIENTLATESTVALUE.");
                session["CLIENTLATESTVALUE"] = versionToBeInstalled;
            }

            return ActionResult.Success;
        }

        [SuppressMessage("Globalization", "CA1303:Do not pass literals as localized parameters", MessageId = "Session.Log(System.String)", Justification = "Not localized")]
        [SuppressMessage("Design", "CA1031:Do not catch general exception types", Justification = "OK for CA")]
        [CustomAction]
        public static ActionResult ReadClientLatest(Session session)
        {
            try
            {
                var clientLatestPath = Path.Combine(session["INSTALLFOLDER"], ClientLatestFolderNamePart);
                if (Directory.Exists(clientLatestPath))
                {
                    // A version comes back only when the executable exists, its version parses and
                    // a matching client folder is found. Any other outcome falls through to the
                    // fallback below.
                    var clientVersion = GetClientVersionFromExecutableOrNull(clientLatestPath, session);
                    if (!string.IsNullOrEmpty(clientVersion))
                    {
                        session["PREVIOUSCLIENTLATEST"] = clientVersion;
                        return ActionResult.Success;
                    }
                }
                else
                {
                    session.Log($"CustomActionClientLatest: Path does not exist: {clientLatestPath}");
                }
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                session.Log($"{nameof(CustomActionClientLatest)}: Error reading Client Latest: {ex}");
            }

            // Reached when the folder or executable is missing, when no client folder matches, or
            // after a caught non-fatal exception.
            session.Log("CustomActionClientLatest: Something went wrong, fallback to PreviousVersion");
            session["PREVIOUSCLIENTLATEST"] = session["PREVIOUSVERSION"];
            return ActionResult.Success;
        }

        /// <summary>
        /// Tries the three-part file version first, then the product version when it differs, so
        /// the same folder is never probed twice. For file version 5.2.1 and product version 5.2.1,
        /// only "Client 5.2.1" is checked; for product version 5.2.1-rc, "Client 5.2.1-rc" is
        /// checked next. Returns the version string, not the folder path.
        /// </summary>
        private static string GetVerifiedClientFolderOrNull(string threePartVersion, string productVersion, Session session)
        {
            try
            {
                var commonAppCorePath = session[CommonAppCoreFolderKey];

                if (!string.IsNullOrEmpty(threePartVersion))
                {
                    var folderPath = Path.Combine(commonAppCorePath, $"{ClientFolderNamePart} {threePartVersion}");
                    if (Directory.Exists(folderPath))
                    {
                        session.Log($"CustomActionClientLatest: Found client folder with file version: {folderPath}");
                        return threePartVersion;
                    }
                }

                if (!string.IsNullOrEmpty(productVersion) && productVersion != threePartVersion)
                {
                    var folderPath = Path.Combine(commonAppCorePath, $"{ClientFolderNamePart} {productVersion}");
                    if (Directory.Exists(folderPath))
                    {
                        session.Log($"CustomActionClientLatest: Found client folder with product version: {folderPath}");
                        return productVersion;
                    }
                }

                session.Log($"CustomActionClientLatest: No client folder found for versions - File: '{threePartVersion}', Product: '{productVersion}'");
                return null;
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                session.Log($"{nameof(CustomActionClientLatest)}: Error validating client folder: {ex}");
                return null;
            }
        }

        [SuppressMessage("Globalization", "CA1303:Do not pass literals as localized parameters", MessageId = "Session.Log(System.String)", Justification = "Not localized")]
        [SuppressMessage("Design", "CA1031:Do not catch general exception types", Justification = "OK for CA")]
        private static string GetClientVersionFromExecutableOrNull(string folderPath, Session session)
        {
            try
            {
                var exePath = Path.Combine(folderPath, ClientExeName);
                if (!File.Exists(exePath))
                {
                    session.Log($"CustomActionClientLatest: Executable not found at path '{exePath}'.");
                    return null;
                }

                var versionInfo = System.Diagnostics.FileVersionInfo.GetVersionInfo(exePath);
                var productVersion = versionInfo.ProductVersion;
                var parsedFileVersion = System.Version.Parse(versionInfo.FileVersion);
                var threePartVersion = parsedFileVersion.ToString(3);

                session.Log($"CustomActionClientLatest: Detected versions - File: '{threePartVersion}', Product: '{productVersion}'");

                var verifiedVersion = GetVerifiedClientFolderOrNull(threePartVersion, productVersion, session);
                if (!string.IsNullOrEmpty(verifiedVersion))
                {
                    return verifiedVersion;
                }

                session.Log("CustomActionClientLatest: No matching client folder found for detected versions");
                return null;
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                session.Log($"{nameof(CustomActionClientLatest)}: Error reading Client Latest from executable: {ex}");
                return null;
            }
        }

        [SuppressMessage("Design", "CA1031:Do not catch general exception types", Justification = "We cannot propagate exceptions in CA:s. Also, we cannot gurantee how this custom action will be used in the future (we do not want to crash)")]
        private static string GetClientLatestVersionOrNull(Session session)
        {
            string clientLatestVersion = null;

            try
            {
                var coreFolder = session[CoreFolderKey];
                var versionName = session["VersionName"];

                clientLatestVersion = LatestVersionHelper.GetLatestVersion(coreFolder, ClientFolderNamePart, versionName);
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                session.Log($"{nameof(CustomActionClientLatest)}: Error getting latest client version: {ex}");
            }

            return clientLatestVersion;
        }
    }
}
