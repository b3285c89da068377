namespace CA.Core.ApplicationSettings
{
    /// <summary>Folders and files of the product on this machine.</summary>
    public interface ILocations
    {
        string ApplicationAssemblyDirectory { get; }
        string ClientDialogSettingsFilePathCurrentVersion { get; }
        string ClientSettingsFilePathCurrentVersion { get; }
        string ClientSettingsFolderPathCurrentVersion { get; }
        string DatabaseConnectionInfoFilePath { get; }
        string DatabaseMaintainerLogDirectory { get; }
        string FirmwareFilesFolderPath { get; }
        string HotkeySettingsFilePath { get; }
        string LicenseAgreementFilePath { get; }
        string TelvonexPlayerFileName { get; }
        string UnversionedServerApplicationPath { get; }
        string UserAppSettingsFolderPathCurrentVersion { get; }
        string CurrentWinUserLocalSettingsFolderPath { get; }
        string GetUserAppSettingsFilePathCurrentVersion(string fileName);
        string GetCoreUserAppSettingsFilePathCurrentVersion(string fileName);
        string CurrentWinUserLocalSettingsFolderPathWithVersionNumber { get; }
        string CustomVersionedProductDataPath(string versionString);

        string ClientDebugLogFolderPathCurrentVersion { get; }
        string ClientLogsFolderPathCurrentVersion { get; }
        string ComponentInstalledFolderPath { get; }
        string InstallationDebugLogFolderPathCurrentVersion { get; }
        string InstallationLogFolderPathCurrentVersion { get; }
        string Log4NetConfigPath { get; }
        string PostgreSqlDataPath { get; }
        string PostgreSqlInstallationPath { get; }
        string ServerDatabasesFilePath { get; }
        string ServerDebugLogFolderPathCurrentVersion { get; }
        string ServerLogsFolderPathCurrentVersion { get; }
        string ServiceControlLogsFolderPathCurrentVersion { get; }
        string SystemReportFilesPath { get; }
    }
}
