/*
 * Copies log files from three folders under the machine-wide common application data folder into a
 * report directory. Server logs go into the destination root, installation logs into an
 * "Installation" subfolder and database maintainer logs into a "DatabaseMaintainer" subfolder. The
 * server and installation folder paths are built from the product name and installed version. If
 * the version is blank, each of those two steps writes an error text file instead of copying. The
 * three steps run one after another, each awaited in turn, and share the caller's cancellation
 * token.
 */
using Telvonex.SystemReport;
using Telvonex.SystemReport.Utilities;
using System;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

namespace SystemReport.Private.Plugins
{
    /// <summary>
    /// Class <c>ServerLogsPlugin</c> captures the server and installation debug logs of the installed product version
    /// and the database maintainer logs from the common application data folder.
    /// </summary>
    [ServerInformation]
    public class ServerLogsPlugin : ISystemReportPlugin
    {
        #region Constants

        /// <summary>
        /// {0} takes the product name and {1} the installed version; the result is relative and is
        /// later combined with the common application data folder.
        /// </summary>
        private const string ServerLogsPath = @"Northwind Systems\{0}\{1}\DebugLogs\Server";
        private const string InstallationLogsPath = @"Northwind Systems\{0}\{1}\DebugLogs\Installation";
        /// <summary>
        /// This path has no placeholders, so the maintainer logs are found in the same place
        /// whatever the installed version.
        /// </summary>
        private const string DbMaintainerLogsPath = @"Northwind Systems\Northwind Database Maintainer";
        private const string InstallationDirectory = "Installation";
        private const string DbMaintainerDirectory = "DatabaseMaintainer";
        private const string ErrorFileName = "log_error.txt";
        private const string FailedToParseVersion = "Could not parse installed program version";

        #endregion

        #region Fields

        private readonly IProductInformation productInformation;
        private readonly IFileSystemOperations fileSystemOperations;

        /// <summary>
        /// Anchored at the end and case-insensitive, so "server.log", "server.log.3" and
        /// "SERVER.LOG" match, while "server.log.bak" and "server.txt" do not.
        /// </summary>
        private readonly Regex logFileRegex = new Regex(@".*\.log(\.[0-9]+)?$", RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.CultureInvariant);

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ServerLogsPlugin" /> class.
        /// </summary>
        /// <param name="productInformation">The product information.</param>
        public ServerLogsPlugin(IProductInformation productInformation, IFileSystemOperations fileSystemOperations)
        {
            this.productInformation = productInformation;
            this.fileSystemOperations = fileSystemOperations;
        }

        #endregion

        #region Methods

        /// <inheritdoc />
        public async Task AddToReportAsync(string destinationDirectory, CancellationToken ct)
        {
            // The version is read once and passed to both versioned steps, so they always build
            // their paths from the same value.
            string version = productInformation.InstalledVersion;
            await AddServerLogsAsync(destinationDirectory, version, ct);
            await AddInstallationLogsAsync(destinationDirectory, version, ct);
            await AddDbMaintainerLogsAsync(destinationDirectory, ct);
        }

        private async Task AddServerLogsAsync(string destinationDirectory, string version, CancellationToken ct)
        {
            // A blank version writes the error file into the destination root and returns; the
            // installation and maintainer steps still run afterwards.
            if (string.IsNullOrWhiteSpace(version))
            {
                var errorFilePath = Path.Combine(destinationDirectory, ErrorFileName);
                fileSystemOperations.CreateTextFile(errorFilePath, FailedToParseVersion);
                return;
            }

            // For product "Foo" and version "1.2" this yields "Northwind
            // Systems\Foo\1.2\DebugLogs\Server".
            string versionedPath = string.Format(CultureInfo.InvariantCulture, ServerLogsPath, productInformation.ProductName, version);
            string serverPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), versionedPath);
            await fileSystemOperations.CopyFilesAsync(serverPath, destinationDirectory, logFileRegex, ct);
        }

        private async Task AddInstallationLogsAsync(string destinationDirectory, string version, CancellationToken ct)
        {
            // The subfolder is created before the version check, so the error file written on a
            // blank version has a folder to go into.
            string destination = Path.Combine(destinationDirectory, InstallationDirectory);
            fileSystemOperations.CreateDirectoryIfNotExists(destination);

            if (string.IsNullOrWhiteSpace(version))
            {
                var errorFilePath = Path.Combine(destination, ErrorFileName);
                fileSystemOperations.CreateTextFile(errorFilePath, FailedToParseVersion);
                return;
            }

            string versionedPath = string.Format(CultureInfo.InvariantCulture, InstallationLogsPath, productInformation.ProductName, version);
            string installationPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), versionedPath);
            await fileSystemOperations.CopyFilesAsync(installationPath, destination, logFileRegex, ct);
        }

        private async Task AddDbMaintainerLogsAsync(string destinationDirectory, CancellationToken ct)
        {
            // With no format arguments and no braces in the constant, this returns the path
            // unchanged.
            string path = string.Format(CultureInfo.InvariantCulture, DbMaintainerLogsPath);
            string installationPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), path);

            string destination = Path.Combine(destinationDirectory, DbMaintainerDirectory);
            fileSystemOperations.CreateDirectoryIfNotExists(destination);

            await fileSystemOperations.CopyFilesAsync(installationPath, destination, logFileRegex, ct);
        }

        #endregion
    }
}
