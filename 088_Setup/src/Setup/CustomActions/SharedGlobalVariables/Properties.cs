/*
 * Holds the Windows Installer property names that custom actions read and set, so every action
 * uses the same spelling. Windows Installer treats property names case-sensitively and treats only
 * all-uppercase ones as public. Public properties can be set on the command line and carried from
 * the UI to the execute sequence; the mixed-case ones stay private.
 */
namespace Setup.CustomActions.SharedGlobalVariables
{
    internal sealed class Properties
    {
        public const string MultiClient = "MULTICLIENT";
        public const string SetupId = "SETUPID";
        public const string VersionName = "VersionName";
        public const string PreviousInstalledVersion = "PREVIOUSINSTALLEDVERSION";
        public const string InstallerType = "INSTALLERTYPE";
        public const string ExeInstalled = "EXEINSTALLED";
        public const string ExistingInstallerType = "EXISTINGINSTALLERTYPE";
        public const string RunDatabaseMaintainer = "RUNDBMAINTAINER";
        public const string InstallFolder = "INSTALLFOLDER";
        public const string ClientLatestValue = "CLIENTLATESTVALUE";
        public const string AppNameStation = "APPNAMESTATION";
        public const string Company = "COMPANY";
        public const string PreviousVersion = "PREVIOUSVERSION";
        public const string CurrentVersion = "CURRENTVERSION";
        public const string InstallDesktopShortCut = "INSTALLDESKTOPSHORTCUT";
        public const string FirewallPermission = "FIREWALLPERMISSION";
        public const string DisableTlsPermission = "DISABLETLSPERMISSION";
        public const string FeedbackPermission = "FEEDBACKPERMISSION";
        public const string LaunchClient = "LAUNCHCLIENT";
        /// <summary>
        /// The constant name differs from the property name: SelectedLanguage stands for the
        /// LANGUAGES property.
        /// </summary>
        public const string SelectedLanguage = "LANGUAGES";
        public const string SendTelemetryExeFilePath = "SENDTELEMETRYEXEFILEPATH";
        public const string SaveTelemetryFileName = "SAVETELEMETRYFILENAME";
        public const string IsExistingTelemetryConsentGiven = "ISEXISTINGTELEMETRYCONSENTGIVEN";
        public const string ExistingTelemetryUserId = "EXISTINGTELEMETRYUSERID";
        public const string PreviousInstalledAppName = "PREVIOUSINSTALLEDAPPNAME";
        public const string DatabaseCompatibility = "DATABASECOMPATIBILITY";
        /// <summary>
        /// PostgreSqlBase looks up PostgreSqlFolder, PostgreSqlServiceName and
        /// CommonAppDataCoreFolder in CustomActionData, so deferred actions that use it need these
        /// keys in their action data.
        /// </summary>
        public const string PostgreSqlFolder = "POSTGRESQLFOLDER";
        public const string PostgreSqlServiceName = "POSTGRESQLSERVICENAME";
        public const string LogOutput = "LOGOUTPUT";
        /// <summary>
        /// The mixed-case value makes this a private property.
        /// </summary>
        public const string ExistingInstallerIsNewer = "ExistingInstallerIsNewer";
        /// <summary>
        /// CommonAppDataFolder, ProductLanguage, ProductCode, ProductName, MsiLogFileLocation,
        /// UpgradeCode, UserLanguageID, SystemLanguageID, LogonUser, UILevel, UserSID and
        /// OutOfDiskSpace are standard Windows Installer properties set by the installer itself.
        /// </summary>
        public const string CommonAppDataFolder = "CommonAppDataFolder";
        public const string CommonAppDataProductFolder = "CommonAppDataProductFolder";
        public const string CommonAppDataCoreFolder = "COMMONAPPDATACOREFOLDER";
        public const string CommonAppDataCompanyFolder = "CommonAppDataCompanyFolder";
        public const string ProductLanguage = "ProductLanguage";
        public const string ProductCode = "ProductCode";
        public const string ProductName = "ProductName";
        public const string MsiLogFileLocation = "MsiLogFileLocation";
        public const string UpgradeCode = "UpgradeCode";
        public const string UserLanguageId = "UserLanguageID";
        public const string SystemLanguageId = "SystemLanguageID";
        public const string LogonUser = "LogonUser";
        public const string UILevel = "UILevel";
        public const string InstallationTypeRunning = "InstallationTypeRunning";
        public const string ConfirmUninstall = "ConfirmUninstall";
        /// <summary>
        /// CurrentUserSid maps to the standard UserSID property.
        /// </summary>
        public const string CurrentUserSid = "UserSID";
        public const string OutOfDiskSpace = "OutOfDiskSpace";
        public const string PostgreSqlServiceExists = "POSTGRESQLSERVICEEXISTS";
        public const string StartTime = "STARTTIME";
        public const string PreviousClientLatest = "PREVIOUSCLIENTLATEST";
    }
}
