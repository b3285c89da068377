/*
 * Copies the installed version's client logs and installation logs into the report folder.
 * AddToReportAsync reads InstalledVersion once and passes it to both steps: client logs first,
 * then installation logs. Each step builds a folder path under common application data from the
 * product name and the version. It then copies the files whose names match the log pattern. When
 * the version is blank, each step writes an error text file instead of copying.
 */
namespace SystemReport.Private.Plugins
{
    using System;
    using System.Globalization;
    using System.IO;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Text.RegularExpressions;
    using Telvonex.SystemReport;
    using Telvonex.SystemReport.Utilities;

    [ClientInformation]
    public class ClientLogsPlugin : ISystemReportPlugin
    {
        private const string InstallationLogsPath = @"NorroVo\{0}\{1}\DebugLogs\Installation";
        private const string ClientLogsPath = @"NorroVo\{0}\{1}\DebugLogs\Client";
        private const string InstallationDirectory = "Installation";
        private const string ErrorFileName = "log_error.txt";

        private const string FailedToParseVersion = "Could not parse installed program version";

        private readonly IProductInformation productInformation;
        private readonly IFileSystemOperations fileSystemOperations;
        
        /// <summary>
        /// Matches names ending in ".log", with an optional numeric suffix, ignoring case.
        /// "app.log", "APP.LOG" and "app.log.12" match; "app.log.old" and "app.txt" do not.
        /// </summary>
        private readonly Regex logFileRegex = new Regex(
            @".*\.log(\.[0-9]+)?$",
            RegexOptions.Compiled | RegexOptions.CultureInvariant | RegexOptions.IgnoreCase);

        public ClientLogsPlugin(IProductInformation productInformation, IFileSystemOperations fileSystemOperations)
        {
            this.productInformation = productInformation;
            this.fileSystemOperations = fileSystemOperations;
        }
        
        public async Task AddToReportAsync(string destinationDirectory, CancellationToken ct)
        {
            var version = productInformation.InstalledVersion;
            await AddClientLogsAsync(destinationDirectory, version, ct);
            await AddInstallationLogsAsync(destinationDirectory, version, ct);
        }
        
        private async Task AddInstallationLogsAsync(
            string destinationDirectory, string version, CancellationToken ct)
        {
            var destination = Path.Combine(destinationDirectory, InstallationDirectory);
            // The Installation subfolder is created before the version check, so it exists even
            // when the version is blank and then holds the error file.
            fileSystemOperations.CreateDirectoryIfNotExists(destination);

            if (string.IsNullOrWhiteSpace(version))
            {
                // This log_error.txt sits inside the Installation subfolder, while the client step
                // writes its own at the report root, so the two never overwrite each other.
                var errorFilePath = Path.Combine(destination, ErrorFileName);
                fileSystemOperations.CreateTextFile(errorFilePath, FailedToParseVersion);
                return;
            }

            // The version selects the folder under common application data, for example
            // NorroVo\<product>\<version>\DebugLogs\Installation.
            var versionedPath = string.Format(
                CultureInfo.InvariantCulture, InstallationLogsPath, productInformation.ProductName, version);

            var installationPath = Path.Combine(Environment.GetFolderPath(
                Environment.SpecialFolder.CommonApplicationData), versionedPath);

            await fileSystemOperations.CopyFilesAsync(installationPath, destination, logFileRegex, ct);
        }

        private async Task AddClientLogsAsync(string destinationDirectory, string version, CancellationToken ct)
        {
            // A blank version leaves no versioned folder to read, so only an error file is written
            // here.
            if (string.IsNullOrWhiteSpace(version))
            {
                var errorFilePath = Path.Combine(destinationDirectory, ErrorFileName);
                fileSystemOperations.CreateTextFile(errorFilePath, FailedToParseVersion);
                return;
            }

            var versionedPath = string.Format(
                CultureInfo.InvariantCulture, ClientLogsPath, productInformation.ProductName, version);

            var clientPath = Path.Combine(Environment.GetFolderPath(
                Environment.SpecialFolder.CommonApplicationData), versionedPath);

            // Client logs go straight into the report root, not into a subfolder like the
            // installation logs.
            await fileSystemOperations.CopyFilesAsync(clientPath, destinationDirectory, logFileRegex, ct);
        }
    }
}
