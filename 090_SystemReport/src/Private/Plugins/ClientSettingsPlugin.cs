/*
 * Copies XML files from the installed version's folder under common application data into a
 * ClientSettings subfolder of the report. The source path is built from ProductName and
 * InstalledVersion. When the version is blank, an error file is written at the report root
 * instead, and the ClientSettings folder is still created but left empty.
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
    public class ClientSettingsPlugin : ISystemReportPlugin
    {
        private const string ClientSettingsPath = @"NorroVo\{0}\{1}";
        private const string ClientSettingsName = "ClientSettings";
        private const string ClientSettingsErrorFileName = "client_settings_error.txt";

        private const string FailedToParseVersion = "Could not parse installed program version";

        private readonly IProductInformation productInformation;
        private readonly IFileSystemOperations fileSystemOperations;
        /// <summary>
        /// The pattern is unanchored and case-sensitive, so "a.xml" and "a.xml.bak" match, while
        /// "A.XML" and the bare name ".xml" do not.
        /// </summary>
        private readonly Regex xmlFilter = new Regex(@".+\.xml");

        public ClientSettingsPlugin(IProductInformation productInformation, IFileSystemOperations fileSystemOperations)
        {
            this.productInformation = productInformation;
            this.fileSystemOperations = fileSystemOperations;
        }
        
        public async Task AddToReportAsync(string destinationFolder, CancellationToken ct)
        {
            var version = productInformation.InstalledVersion;
            await AddClientSettingsAsync(destinationFolder, version, ct);
        }

        private async Task AddClientSettingsAsync(string destinationFolder, string version, CancellationToken ct)
        {
            var destination = Path.Combine(destinationFolder, ClientSettingsName);
            fileSystemOperations.CreateDirectoryIfNotExists(destination);

            if (string.IsNullOrWhiteSpace(version))
            {
                // The error file goes to the report root, not into the ClientSettings folder
                // created above.
                var errorFilePath = Path.Combine(destinationFolder, ClientSettingsErrorFileName);
                fileSystemOperations.CreateTextFile(errorFilePath, FailedToParseVersion);
                return;
            }

            // The result is NorroVo\<product>\<version> under common application data.
            var versionedPath = string.Format(
                CultureInfo.InvariantCulture, ClientSettingsPath, productInformation.ProductName, version);

            // For product "P" and version "2.1", this gives NorroVo\P\2.1 under common application
            // data.
            var settingsPath = Path.Combine(Environment.GetFolderPath(
                Environment.SpecialFolder.CommonApplicationData), versionedPath);

            await fileSystemOperations.CopyFilesAsync(settingsPath, destination, xmlFilter, ct);
        }
    }
}
