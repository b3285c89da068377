/*
 * Gathers the installed version's user settings into a UserSettings subfolder of the report, from
 * two sources. XML files come from a UserSettings folder under common application data. After
 * those, .config files come from a "<product> Client\<version>" folder under local application
 * data. Both paths are built from ProductName and InstalledVersion. A blank version writes
 * user_settings_error.txt at the report root and copies nothing.
 */
namespace SystemReport.Private.Plugins
{
    using System;
    using System.Globalization;
    using System.IO;
    using System.Text.RegularExpressions;
    using System.Threading;
    using System.Threading.Tasks;
    using Telvonex.SystemReport;
    using Telvonex.SystemReport.Utilities;

    [ClientInformation]
    public class UserSettingsPlugin : ISystemReportPlugin
    {
        private const string UserSettingsPath = @"NorroVo\{0}\{1}\UserSettings";
        /// <summary>
        /// The " Client" suffix follows the product name here, so product "P" at version "2.1"
        /// gives NorroVo\P Client\2.1.
        /// </summary>
        private const string AppDataSettingsPath = @"NorroVo\{0} Client\{1}";
        private const string UserSettingsName = "UserSettings";
        private const string UserSettingsErrorFileName = "user_settings_error.txt";

        private const string FailedToParseVersion = "Could not parse installed program version";

        private readonly IProductInformation productInformation;
        private readonly IFileSystemOperations fileSystemOperations;
        private readonly Regex xmlFilter = new Regex(@".+\.xml");
        /// <summary>
        /// Unanchored and case-sensitive like xmlFilter: "user.config" and "user.config.bak" match,
        /// but "USER.CONFIG" does not.
        /// </summary>
        private readonly Regex configFilter = new Regex(@".+\.config");

        public UserSettingsPlugin(IProductInformation productInformation, IFileSystemOperations fileSystemOperations)
        {
            this.productInformation = productInformation;
            this.fileSystemOperations = fileSystemOperations;
        }
        
        public async Task AddToReportAsync(string destinationFolder, CancellationToken ct)
        {
            var version = productInformation.InstalledVersion;
            await AddUserSettingsAsync(destinationFolder, version, ct);
        }
        
        private async Task AddUserSettingsAsync(string destinationFolder, string version, CancellationToken ct)
        {
            var destination = Path.Combine(destinationFolder, UserSettingsName);
            // The folder is created before the version check, so it exists even when nothing is
            // copied into it.
            fileSystemOperations.CreateDirectoryIfNotExists(destination);

            if (string.IsNullOrWhiteSpace(version))
            {
                var errorFilePath = Path.Combine(destinationFolder, UserSettingsErrorFileName);
                fileSystemOperations.CreateTextFile(errorFilePath, FailedToParseVersion);
                return;
            }

            var userSettingsPath = BuildUserSettingsPath(version);
            var appDataSettingspath = BuildAppDataSettingsPath(version);

            // Both copies write into the same UserSettings folder, XML files first, then config
            // files.
            await fileSystemOperations.CopyFilesAsync(userSettingsPath, destination, xmlFilter, ct);
            await fileSystemOperations.CopyFilesAsync(appDataSettingspath, destination, configFilter, ct);
        }

        private string BuildUserSettingsPath(string version)
        {
            var versionedPath = string.Format(
                CultureInfo.InvariantCulture, UserSettingsPath, productInformation.ProductName, version);

            return Path.Combine(Environment.GetFolderPath(
                Environment.SpecialFolder.CommonApplicationData), versionedPath);
        }

        private string BuildAppDataSettingsPath(string version)
        {
            var versionedPath = string.Format(
                CultureInfo.InvariantCulture, AppDataSettingsPath, productInformation.ProductName, version);

            // Local application data belongs to the account running the tool, so this folder
            // differs between users on the same machine.
            return Path.Combine(Environment.GetFolderPath(
                Environment.SpecialFolder.LocalApplicationData), versionedPath);
        }
    }
}
