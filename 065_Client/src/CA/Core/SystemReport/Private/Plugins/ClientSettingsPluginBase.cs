namespace CA.Core.SystemReport.Private.Plugins
{
    using System.IO;
    using System.Text.RegularExpressions;
    using System.Threading;
    using System.Threading.Tasks;
    using CA.Core.ApplicationSettings;
    using Telvonex.SystemReport;
    using Telvonex.SystemReport.Utilities;

    /// <summary>
    /// Adds the client's settings files (the XML files of the client settings folder of this version) to the report,
    /// in its ClientSettings folder. Part of CA.Core's namespace kept in the client: it is a plug-in of the system
    /// report (Telvonex.SystemReport), which CA.Core does not reference.
    /// </summary>
    public abstract class ClientSettingsPluginBase : ISystemReportPlugin
    {
        private const string ClientSettingsName = "ClientSettings";

        private static readonly Regex XmlFilter = new Regex(@".+\.xml$", RegexOptions.IgnoreCase);

        private readonly ILocations locations;
        private readonly IFileSystemOperations fileSystemOperations;

        protected ClientSettingsPluginBase(ILocations locations, IFileSystemOperations fileSystemOperations)
        {
            this.locations = locations;
            this.fileSystemOperations = fileSystemOperations;
        }

        public virtual async Task AddToReportAsync(ReportParameters reportParameters, CancellationToken ct)
        {
            var destination = Path.Combine(reportParameters.DestinationFolder, ClientSettingsName);
            fileSystemOperations.CreateDirectoryIfNotExists(destination);

            await fileSystemOperations.CopyFilesAsync(locations.ClientSettingsFolderPathCurrentVersion, destination, XmlFilter, ct);
        }
    }
}
