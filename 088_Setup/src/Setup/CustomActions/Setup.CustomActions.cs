/*
 * Windows Installer custom actions, each a static entry point that takes the installer Session and
 * passes data through session properties. SetupProperties fills InstallationTypeRunning,
 * FEEDBACKPERMISSION, ISEXISTINGTELEMETRYCONSENTGIVEN and EXISTINGTELEMETRYUSERID from install
 * conditions, the registry and the service list. SaveAndSendTelemetry later reads those
 * properties, along with the STARTTIME set by SaveStartTime, so those actions must run first for
 * the telemetry to be complete. The remaining actions create folders and replace their ACLs, ask
 * the user to confirm an uninstall, and write or delete an error code value in the registry.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.AccessControl;
using System.Security.Principal;
using Telvonex.DependencyInjection;
using CA.Core;
using Microsoft.Win32;
using Setup.CustomActions.Data;
using Setup.CustomActions.Extensions;
using Setup.CustomActions.Util;
using WixToolset.Dtf.WindowsInstaller;

namespace Setup.CustomActions
{
    public static class CustomActionSetupProperties
    {
        private const string TelemetryUserIdKey = "Telemetry.UserId";
        private const string TelemetryExistingConsent = "Telemetry.MayShareAnonymousData";

        /// <summary>
        /// Older value name for the consent flag, tried when the current name is absent.
        /// </summary>
        private const string TelemetryExistingConsentOld = "Telemetry";
        private const string FullSetup = "Full";
        private const string ClientSetup = "Client";
        /// <summary>
        /// Key of an older client install; it is read under HKCU only to pick up the legacy consent
        /// value.
        /// </summary>
        private const string RegistryAcsClientPathOld = @"SOFTWARE\Telvonex Communications\PribeVo Client";

        /// <summary>
        /// Runs the three setters in the order shown and returns Success whenever none of them
        /// throws; their exceptions are not caught here.
        /// </summary>
        [CustomAction]
        public static ActionResult SetupProperties(Session session)
        {
            SetInstallationTypeRunningProperty(session);
            SetTelemetryProperties(session);
            SetPostgreSqlProperties(session);

            return ActionResult.Success;
        }

        /// <summary>
        /// The conditions are tried in order and the first true one wins. An installed product that
        /// is not being removed is a repair, and a product not yet installed is a fresh install. An
        /// installed product being removed outside an upgrade is an uninstall. If none holds, for
        /// example removal while UPGRADINGPRODUCTCODE is set, the property keeps its earlier value.
        /// </summary>
        private static void SetInstallationTypeRunningProperty(Session session)
        {
            if (session.EvaluateCondition("Installed AND NOT REMOVE"))
            {
                session["InstallationTypeRunning"] = "Repair";
            }
            else if (session.EvaluateCondition("NOT Installed"))
            {
                session["InstallationTypeRunning"] = "Installation";
            }
            else if (session.EvaluateCondition("Installed AND NOT UPGRADINGPRODUCTCODE"))
            {
                session["InstallationTypeRunning"] = "Uninstall";
            }
        }

        /// <summary>
        /// Searches for earlier consent and stops at the first value found. For the Client
        /// installer it tries the current name under the station key in HKCU, then the old name
        /// under the old client key. Unless those found a value, it then tries the current name and
        /// then the old name under the server key in HKLM. The HKLM lookup therefore runs for Full,
        /// for any other installer type, and for a Client install with no stored HKCU value.
        /// </summary>
        private static void SetTelemetryProperties(Session session)
        {
            var installerType = session["INSTALLERTYPE"];
            var existingTelemetryConsentGiven = false;
            var telemetryConsentValue = "";

            if (installerType == ClientSetup)
            {
                existingTelemetryConsentGiven = session.TryGetRegistryStringValueAtLevel(RegistryPaths.AcsStationRegPath, TelemetryExistingConsent, out telemetryConsentValue, RegistryHive.CurrentUser);
                if (!existingTelemetryConsentGiven)
                {
                    existingTelemetryConsentGiven = session.TryGetRegistryStringValueAtLevel(RegistryAcsClientPathOld, TelemetryExistingConsentOld, out telemetryConsentValue, RegistryHive.CurrentUser);
                }
            }

            if (installerType == FullSetup || !existingTelemetryConsentGiven)
            {
                existingTelemetryConsentGiven = session.TryGetRegistryStringValueAtLevel(RegistryPaths.AcsServerRegPath, TelemetryExistingConsent, out telemetryConsentValue, RegistryHive.LocalMachine);

                if (!existingTelemetryConsentGiven)
                {
                    existingTelemetryConsentGiven = session.TryGetRegistryStringValueAtLevel(RegistryPaths.AcsServerRegPath, TelemetryExistingConsentOld, out telemetryConsentValue, RegistryHive.LocalMachine);
                }
            }

            // A stored value replaces FEEDBACKPERMISSION only while that property is currently
            // true, and it is copied as the raw registry string. A false property is kept as it
            // is.
            if (existingTelemetryConsentGiven && session["FEEDBACKPERMISSION"].IsTrue())
            {
                session["FEEDBACKPERMISSION"] = telemetryConsentValue;
            }

            // A missing value and a stored false value both give "False". bool.ToString writes
            // "True" or "False", which SaveTelemetryData parses back with bool.TryParse.
            var mayShareAnonymousData = existingTelemetryConsentGiven && telemetryConsentValue.IsTrue();
            session["ISEXISTINGTELEMETRYCONSENTGIVEN"] = mayShareAnonymousData.ToString();

            // The user id is read only from the server key in HKLM. When it is absent, a new
            // random GUID is used for this session, and nothing in this method writes it back.
            if (!session.TryGetRegistryStringValueAtLevel(RegistryPaths.AcsServerRegPath, TelemetryUserIdKey, out var existingTelemetryUserId, RegistryHive.LocalMachine))
            {
                session.Log("SetTelemetryProperties No Existing user id. Creating new.");
                existingTelemetryUserId = Guid.NewGuid().ToString();
            }

            session["EXISTINGTELEMETRYUSERID"] = existingTelemetryUserId;
        }

        private static void SetPostgreSqlProperties(Session session)
        {
            var postgreSqlServiceName = session["POSTGRESQLSERVICENAME"];
            session.Log($"Checking if {postgreSqlServiceName} exists");
            // Matches on each service's DisplayName with exact, case-sensitive equality, not on
            // the service name.
            var postgreSqlServiceExists = System.ServiceProcess.ServiceController
                .GetServices()
                .Any(x => x.DisplayName == postgreSqlServiceName);

            // Stored in lower case, as "true" or "false".
            session["POSTGRESQLSERVICEEXISTS"] = postgreSqlServiceExists.ToString().ToLowerInvariant();
        }
    }

    /// <summary>
    /// The three rules are built once by the static initializer and shared by both folder actions.
    /// Each rule targets a built-in group and is inherited by subfolders and files.
    /// </summary>
    public static class CustomActionsFolderPermissions
    {
        private static readonly SecurityIdentifier LocalSystemSecurityIdentifier = new SecurityIdentifier(WellKnownSidType.LocalSystemSid, null);
        private static readonly IAccessControlService AccessControlService = new AccessControlService();

        private static readonly FileSystemAccessRule DirectoryReadAccessForUsers = AccessControlService.CreateFileSystemAccessRuleForDirectory(
            WellKnownSidType.BuiltinUsersSid,
            FileSystemRights.Read,
            AccessControlType.Allow,
            InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit,
            PropagationFlags.None);

        private static readonly FileSystemAccessRule DirectoryModifyAccessForUsers = AccessControlService.CreateFileSystemAccessRuleForDirectory(
            WellKnownSidType.BuiltinUsersSid,
            FileSystemRights.Modify,
            AccessControlType.Allow,
            InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit,
            PropagationFlags.None);

        private static readonly FileSystemAccessRule DirectoryFullControlAccessForAdmin = AccessControlService.CreateFileSystemAccessRuleForDirectory(
            WellKnownSidType.BuiltinAdministratorsSid,
            FileSystemRights.FullControl,
            AccessControlType.Allow,
            InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit,
            PropagationFlags.None);

        /// <summary>
        /// Reads the folder from CustomActionData and gives Users Modify access. Any exception is
        /// logged with its full text and turned into Failure instead of escaping.
        /// </summary>
        [CustomAction]
        public static ActionResult CreatePribeVoFolderWithPermission(Session session)
        {
            try
            {
                CreateDirectoryAndApplyPermission(session.CustomActionData["CommonAppDataProductFolder"], true, session);

                return ActionResult.Success;
            }
            catch (Exception ex)
            {
                session.Log($"Something went wrong in {nameof(CreatePribeVoFolderWithPermission)}, ex: '{ex}' ");
                return ActionResult.Failure;
            }
        }

        /// <summary>
        /// Works like the action above, but on the Protected subfolder under
        /// COMMONAPPDATACOREFOLDER, where Users get Read only.
        /// </summary>
        [CustomAction]
        public static ActionResult CreateProtectedFolderWithPermission(Session session)
        {
            try
            {
                CreateDirectoryAndApplyPermission(Path.Combine(session.CustomActionData["COMMONAPPDATACOREFOLDER"], "Protected"), false, session);

                return ActionResult.Success;
            }
            catch (Exception ex)
            {
                session.Log($"Something went wrong in {nameof(CreateProtectedFolderWithPermission)}, ex: '{ex}' ");
                return ActionResult.Failure;
            }
        }

        private static void CreateDirectoryAndApplyPermission(string directoryPath, bool giveUsersModifyAccess, Session session)
        {
            session.Log($"Applying permission on '{directoryPath}', modify access for users: '{giveUsersModifyAccess}'");

            // CreateDirectory returns the existing directory when it is already there, so
            // rerunning the action does not fail at this step.
            var directoryInfo = Directory.CreateDirectory(directoryPath);

            var directorySecurity = directoryInfo.GetAccessControl();

            // Protection with preserveInheritance false drops every inherited entry. Only the
            // folder's existing explicit entries stay, plus the rules added below.
            directorySecurity.SetAccessRuleProtection(true, false);

            if (giveUsersModifyAccess)
            {
                directorySecurity.AddAccessRule(DirectoryModifyAccessForUsers);
            }
            else
            {
                // In the read-only case, an explicit Users Modify entry matching this rule is
                // taken out of the retained explicit entries.
                directorySecurity.RemoveAccessRule(DirectoryModifyAccessForUsers);
            }

            directorySecurity.AddAccessRule(DirectoryReadAccessForUsers);
            directorySecurity.AddAccessRule(DirectoryFullControlAccessForAdmin);

            // LocalSystem becomes the owner. SetAccessControl then writes the owner and the rules
            // in one call.
            directorySecurity.SetOwner(LocalSystemSecurityIdentifier);

            directoryInfo.SetAccessControl(directorySecurity);
        }
    }

    public static class CustomActionTelemetry
    {
        private const string SendTelemetryExe = "SendTelemetryExe";

        private const string AcsClientExe = "AcsClient.exe";
        private const string AcsServiceExe = "AcsService.exe";

        private const string TelemetryFeatureToggle = "Switch.Telvonex.DevelopmentFeatures.SendUserTelemetry";
        /// <summary>
        /// If the toggle value under this key parses as true, the machine name is included in the
        /// telemetry data; otherwise an empty string is sent.
        /// </summary>
        private const string RegistryFeatureTogglePath = @"SOFTWARE\Microsoft\.netframework\appcontext";

        [CustomAction]
        public static ActionResult SaveAndSendTelemetry(Session session)
        {
            InitTelemetryHandler(session);
            SaveTelemetryData(session);

            var sendTelemetryArgs = $"\"{session["SAVETELEMETRYFILENAME"]}\"";
            session.TryRunProcess(session["SENDTELEMETRYEXEFILEPATH"], sendTelemetryArgs);
            return ActionResult.Success;
        }

        [CustomAction]
        public static ActionResult SaveStartTime(Session session)
        {
            // Written with the invariant culture so that SaveTelemetryData can parse it back with
            // the same culture.
            session["STARTTIME"] = DateTime.UtcNow.ToString(CultureInfo.InvariantCulture);
            return ActionResult.Success;
        }
        
        private static void InitTelemetryHandler(Session session)
        {
            session["SENDTELEMETRYEXEFILEPATH"] = session.UnpackBinaryFileFromMsi(SendTelemetryExe);
            // GetTempFileName creates an empty file and returns its path; SaveTelemetryData later
            // writes the JSON into that file.
            session["SAVETELEMETRYFILENAME"] = System.IO.Path.GetTempFileName();

            session.Log($"InitTelemetryHandler Value of SendTelemetryExeFilePath: SENDTELEMETRYEXEFILEPATH");
            session.Log($"InitTelemetryHandler Value of SaveTelemetryFileName: SAVETELEMETRYFILENAME");
            session.Log($"InitTelemetryHandler Finished. Registry Path: {RegistryPaths.AcsServerRegPath}, Existing Consent: {session["ISEXISTINGTELEMETRYCONSENTGIVEN"]}, User ID: {session["EXISTINGTELEMETRYUSERID"]}");
        }
        
        /// <summary>
        /// Collects session properties, a registry toggle and the running state of two processes
        /// into one TelemetryData object, then writes it as JSON to the temp file. A value that
        /// fails to parse is logged and does not stop the action. A failed int becomes 0, a failed
        /// Guid becomes Guid.Empty, a failed date becomes DateTime.MinValue, and a failed bool
        /// becomes false.
        /// </summary>
        private static void SaveTelemetryData(Session session)
        {
            var currentVersion = new SoftwareVersion(session["VersionName"]);
            var previousVersion = new SoftwareVersion(session["PREVIOUSVERSION"]);

            if (!currentVersion.IsVersionValid)
            {
                session.Log("SaveTelemetryData Failed to parse currentVersion");
            }

            bool isUpgradeFlag = false;

            if (!previousVersion.IsVersionValid)
            {
                session.Log("SaveTelemetryData Failed to parse previousVersion");
            }
            else
            {
                // isUpgradeFlag is true when the two versions compare unequal.
                // InstallationTypeRunning is set to Upgrade whenever the previous version parses,
                // replacing the value that SetupProperties wrote.
                isUpgradeFlag = previousVersion.CompareTo(currentVersion) != 0;
                session["InstallationTypeRunning"] = "Upgrade";
            }

            var installFolder = session["INSTALLFOLDER"];
            // Read after the possible overwrite above, so it can be "Upgrade".
            var installationType = session["InstallationTypeRunning"];
            var currentVersionString = session["VersionName"];
            var logFilePath = session["MsiLogFileLocation"];
            var multiClientInstallation = session["MULTICLIENT"].IsTrue();
            var installerType = session["INSTALLERTYPE"];
            var selectedLanguages = session["LANGUAGES"];
            var productName = session["ProductName"];

            var installDesktopShortcut = session["INSTALLDESKTOPSHORTCUT"].IsTrue();
            var addFirewallRule = session["FIREWALLPERMISSION"].IsTrue();
            var disableTls10AndTls11 = session["DISABLETLSPERMISSION"].IsTrue();
            var feedbackPermission = session["FEEDBACKPERMISSION"].IsTrue();

            var logOnUser = session["LogonUser"];
            var existingTelemetryUserId = session["EXISTINGTELEMETRYUSERID"];

            if (!int.TryParse(session["UserLanguageID"], out var userLanguageLcid))
            {
                session.Log("SaveTelemetryData Failed to parse userLanguageLcid");
            }
            if (!int.TryParse(session["SystemLanguageID"], out var systemWideLanguageLcid))
            {
                session.Log("SaveTelemetryData Failed to parse systemWideLanguageLcid");
            }
            if (!int.TryParse(session["UILevel"], out var uiLevel))
            {
                session.Log("SaveTelemetryData Failed to parse uiLevel");
            }
            if (!int.TryParse(session["ProductLanguage"], out var productLanguage))
            {
                session.Log("SaveTelemetryData Failed to parse productLanguage");
            }
            if (!Guid.TryParse(session["ProductCode"], out var productCode))
            {
                session.Log("SaveTelemetryData Failed to parse productCode");
            }
            if (!DateTime.TryParse(session["STARTTIME"], CultureInfo.InvariantCulture, DateTimeStyles.None, out var startDateTime))
            {
                session.Log("SaveTelemetryData Failed to parse startDateTime");
            }
            bool.TryParse(session["ISEXISTINGTELEMETRYCONSENTGIVEN"], out var existingTelemetryConsentGiven);

            // A missing or non-boolean toggle value leaves the flag false.
            bool.TryParse(session.GetRegistryKeyValue(RegistryFeatureTogglePath, TelemetryFeatureToggle), out var telemetryFeatureToggleValue);
            session.Log($"SaveTelemetryData existingTelemetryUserId is {existingTelemetryUserId}");

            bool isAcsClientRunning = false;
            bool isAcsServiceRunning = false;

            try
            {
                // GetProcessesByName takes the name without its extension, so ".exe" is stripped
                // first.
                isAcsClientRunning = Process.GetProcessesByName(Path.GetFileNameWithoutExtension(AcsClientExe)).Any();
                isAcsServiceRunning = Process.GetProcessesByName(Path.GetFileNameWithoutExtension(AcsServiceExe)).Any();
            }
            catch (InvalidOperationException exception)
            {
                session.Log($"SaveTelemetryData Failed to get 'isAcsClientRunning' and 'isAcsServiceRunning'. Message: {exception.Message}");
            }

            // The arguments are positional, so their order must match the TelemetryData
            // constructor. The named selectedLanguage argument compiles among them only because it
            // sits in its own parameter's position.
            var telemetryData = new TelemetryData(startDateTime,
                                                  currentVersion.Version,
                                                  previousVersion.Version,
                                                  currentVersionString,
                                                  installerType,
                                                  isUpgradeFlag,
                                                  selectedLanguage: selectedLanguages,
                                                  installFolder,
                                                  installDesktopShortcut,
                                                  addFirewallRule,
                                                  disableTls10AndTls11,
                                                  feedbackPermission,
                                                  logFilePath,
                                                  multiClientInstallation,
                                                  userLanguageLcid,
                                                  systemWideLanguageLcid,
                                                  logOnUser,
                                                  productCode,
                                                  existingTelemetryUserId,
                                                  isAcsClientRunning,
                                                  isAcsServiceRunning,
                                                  existingTelemetryConsentGiven,
                                                  productName,
                                                  uiLevel,
                                                  productLanguage,
                                                  installationType,
                                                  telemetryFeatureToggleValue ? Environment.MachineName : string.Empty);

            var telemetryFilePath = session["SAVETELEMETRYFILENAME"];
            telemetryData.ToJson(telemetryFilePath);
            session.Log("SaveTelemetryData Completed.");
        }
    }

    public static class CustomActionUninstallMessage
    {
        [CustomAction]
        public static ActionResult DisplayUninstallMessage(Session session)
        {
            // FormatString lets the installer format the ConfirmUninstall text before it is shown.
            var record = new Record { FormatString = session["ConfirmUninstall"] };
            // The message type ORs the error kind with a question icon and Yes/No buttons.
            var messageResult = session.Message(InstallMessage.Error | (InstallMessage)MessageIcon.Question | (InstallMessage)MessageButtons.YesNo, record);

            // Yes continues the uninstall. None, which comes back when no message box is shown,
            // also continues. Any other answer returns UserExit.
            if (messageResult == MessageResult.Yes || messageResult == MessageResult.None)
            {
                return ActionResult.Success;
            }

            return ActionResult.UserExit;
        }
    }

    public static class CustomActionWriteErrorCode
    {
        private const string RegistryKeyName = "ErrorCode";
        private const string OutOfDiskErrorCode = "1605";

        [CustomAction]
        public static ActionResult WriteOutOfDiskErrorCode(Session session)
        {
            // The path is resolved under HKEY_USERS inside the hive of the LocalSystem account.
            // The code is written as a string value, and a failed write fails the action.
            if (!session.TryWriteRegistryValueAtLevel(RegistryPaths.AcsStationSystemUserRegPath, RegistryKeyName, OutOfDiskErrorCode, RegistryHive.Users, RegistryValueKind.String))
            {
                return ActionResult.Failure;
            }

            return ActionResult.Success;
        }

        [CustomAction]
        public static ActionResult ResetErrorCodeSystemUser(Session session)
        {
            // Failure is returned whenever DeleteRegistryValue reports false.
            if (!session.DeleteRegistryValue(RegistryPaths.AcsStationSystemUserRegPath, RegistryKeyName, RegistryHive.Users))
            {
                return ActionResult.Failure;
            }

            return ActionResult.Success;
        }
    }
}
