namespace Client.Application.DiagnosticsReport.Private
{
    using System;
    using System.IO;
    using System.Windows;

    using Telvonex;
    using Telvonex.ClientCommunication.Servers;
    using Telvonex.UI.Mvvm;
    using Telvonex.Core.Contracts;
    using CA.Core.IO;

    using Client.Application.DiagnosticsReport.Private.Process;
    using Client.Application.DiagnosticsReport.Private.UI;
    using Client.Properties;

    /// <summary>
    /// Create server report.
    /// </summary>
    public class CreateServerReport : ICreateServerReport
    {
        #region Fields

        /// <summary>
        ///     The server report.
        /// </summary>
        private readonly IServerReport serverReport;

        /// <summary>
        ///     The server selection service.
        /// </summary>
        private readonly IServerSelectionService serverSelectionService;

        /// <summary>
        ///     The view service.
        /// </summary>
        private readonly IViewService viewService;

        /// <summary>
        /// The server report dialog view model provider.
        /// </summary>
        private readonly Func<ServerId, string, IServerReportDialogViewModel> serverReportDialogViewModelProvider;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="CreateServerReport"/> class.
        /// </summary>
        /// <param name="serverReport">
        /// The server report.
        /// </param>
        /// <param name="serverSelectionService">
        /// The server selection service.
        /// </param>
        /// <param name="viewService">
        /// The view service.
        /// </param>
        /// <param name="serverReportDialogViewModelProvider">
        /// The dialog Provider.
        /// </param>
        public CreateServerReport(
            IServerReport serverReport,
            IServerSelectionService serverSelectionService,
            IViewService viewService,
            System.Func<ServerId, string, IServerReportDialogViewModel> serverReportDialogViewModelProvider)
        {
            this.serverReport = serverReport;
            this.serverSelectionService = serverSelectionService;
            this.viewService = viewService;
            this.serverReportDialogViewModelProvider = serverReportDialogViewModelProvider;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Create and get configuration sheet to the user.
        /// </summary>
        /// <param name="owner">
        /// The owner.
        /// </param>
        /// <param name="fileNamePrefix">
        /// The file prefix.
        /// </param>
        public void GetAndDisplayServerConfigurationSheet(System.Windows.Window owner, string fileNamePrefix)
        {
            Parameter.RequiresNotNull(owner);
            Parameter.Requires(!String.IsNullOrEmpty(fileNamePrefix));

            //// Get a temporary file path to place the retrieved configuration sheet data.
            var resultFile = GetConfigurationSheetPath(fileNamePrefix);
            // The sheet is fetched from the currently selected server at the time of the call.
            var result = this.serverReport.GetServerConfigurationSheet(owner, this.serverSelectionService.SelectedServerId, resultFile);

            // The file is opened only on success; on failure the called method has already deleted
            // it and informed the user.
            if (result)
            {
                //// Display the HTML file.
                DisplayConfigurationSheet(owner, resultFile);
            }            
        }

        /// <summary>
        /// Create and get configuration sheet
        /// </summary>
        /// <param name="owner">
        /// The owner.
        /// </param>
        /// <param name="fileNamePrefix">
        /// The file prefix.
        /// </param>
        public void GetAndDisplayClientConfigurationSheet(System.Windows.Window owner, string fileNamePrefix)
        {
            Parameter.RequiresNotNull(owner);
            Parameter.Requires(!String.IsNullOrEmpty(fileNamePrefix));

            var resultFile = GetConfigurationSheetPath(fileNamePrefix);
            var result = this.serverReport.GetClientConfigurationSheet(owner, resultFile);
            
            if (result)
            {
                //// Display the HTML file.
                DisplayConfigurationSheet(owner, resultFile);
            }
        }

        /// <summary>
        /// Get server report data.
        /// </summary>
        /// <param name="owner">
        /// The owner.
        /// </param>
        /// <param name="fileNamePrefix">
        /// The file Name.
        /// </param>
        public void GetAndSaveServerReport(IViewModelBase owner, string fileNamePrefix)
        {
            Parameter.RequiresNotNull(owner);
            Parameter.Requires(!String.IsNullOrEmpty(fileNamePrefix));

            var serverId = this.serverSelectionService.SelectedServerId;
            var viewModel = this.serverReportDialogViewModelProvider(serverId, fileNamePrefix);
            var result = this.viewService.ShowDialog<ServerReportDialog>(owner, viewModel);
            // A null or false dialog result means the user cancelled, so no report is created.
            if (result == true)
            {
                // The output path is the folder and file name chosen in the dialog; the prefix
                // only seeds the default name.
                this.serverReport.GetServerReport(owner, serverId, Path.Combine(viewModel.FolderPath, viewModel.FileName), viewModel.OpenFolder, viewModel.IncludeDB);
            }
        }
        
        /// <summary>
        /// Get path for a temporary configuration sheet file.
        /// </summary>
        /// <param name="prefix">
        /// The prefix.
        /// </param>
        /// <returns>
        /// The file path.
        /// </returns>
        private static string GetConfigurationSheetPath(string prefix)
        {
            // A timestamped name in the temp folder keeps repeated requests from overwriting a
            // sheet that is still open.
            return Path.Combine(Path.GetTempPath(), PathUtilities.GetTimestampedFileName(prefix, ".html", false));
        }

        /// <summary>
        /// Display output file.
        /// </summary>
        /// <param name="owner">
        /// The owner.
        /// </param>
        /// <param name="path">
        /// The path.
        /// </param>
        private static void DisplayConfigurationSheet(System.Windows.Window owner, string path)
        {
            Parameter.RequiresNotNull(owner);
            // The HTML file is opened with the shell's default handler; a failure to start it is
            // reported with the given message and title.
            CA.Core.OS.Shell.Start(path, owner, Resources.ServerReport_GetConfigurationSheet_Error_Message, Resources.ServerReport_GetConfigurationSheet_Error_Title);
        }

        #endregion
    }
}
