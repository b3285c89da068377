/*
 * Runs a report on behalf of a view model. While the product's service is running, it refuses to
 * include the database. Otherwise it generates the report and, if asked, opens Explorer with the
 * report file selected. A SystemReportException from either step is turned into a failure message
 * box; exceptions of any other type reach the caller.
 */
namespace SystemReport.Private.UI
{
    using System.Globalization;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using Telvonex.Core;
    using Telvonex.SystemReport.Utilities;
    using Telvonex.UI.Mvvm;
    using Private.Utilities;
    using Properties;

    public class ViewModelOperationsService
    {
        private const string ExplorerPath = "explorer.exe";
        /// <summary>
        /// Explorer's /select switch opens the containing folder with the item highlighted, and the
        /// quotes keep spaces intact. For example, C:\Reports\My Report.zip becomes /select,
        /// "C:\Reports\My Report.zip".
        /// </summary>
        private const string ExplorerArgumentFormat = "/select, \"{0}\"";

        private readonly IProductInformation productInformation;
        private readonly IServices services;
        private readonly IShell shell;
        private readonly ISystemReportService systemReportService;
        private readonly IViewService viewService;

        public ViewModelOperationsService(
            IProductInformation productInformation,
            IServices services,
            IShell shell,
            ISystemReportService systemReportService,
            IViewService viewService)
        {
            this.productInformation = productInformation;
            this.services = services;
            this.shell = shell;
            this.systemReportService = systemReportService;
            this.viewService = viewService;
        }
        
        public async Task GenerateReportAsync(
            IViewModelBase owner, string filePath, bool includeDb, bool openFolder,
            IResults<int> progress, CancellationToken ct)
        {
            // The running-service check applies only when the database is requested. When it
            // applies, the user sees StopServiceText and no report is generated.
            if (includeDb && services.IsServiceRunning(productInformation.ServiceName))
            {
                viewService.ShowMessageBox(
                    owner, Resources.StopServiceText, Resources.MessageBoxTitle,
                    MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }

            try
            {
                await systemReportService.GenerateReportAsync(filePath, includeDb, progress, ct);
                // The folder is opened only after generation completes without throwing.
                await TryOpenFolderAsync(filePath, openFolder, ct);
            }
            catch (Telvonex.SystemReport.SystemReportException)
            {
                viewService.ShowMessageBox(
                    owner, Resources.FailedMessageBoxText, Resources.MessageBoxTitle,
                    MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
        }

        private async Task TryOpenFolderAsync(string filePath, bool openFolder, CancellationToken ct)
        {
            // When openFolder is false, no process is started.
            if (openFolder)
            {
                var argument = string.Format(
                    CultureInfo.InvariantCulture,
                    ExplorerArgumentFormat,
                    filePath);

                await shell.RunProcessAsync(ExplorerPath, argument, ct);
            }
        }
    }
}
