namespace Client.Application.DiagnosticsReport.Private.Process
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;

    using Telvonex.ClientCommunication;
    using Telvonex.ClientCommunication.Servers;
    using Telvonex.Core.Logging;
    using Telvonex.UI.Modules.Progress;
    using Telvonex.UI.Mvvm;
    using CA.Core.IO;

    using Client.Application.DiagnosticsReport.Private.Communication;
    using Client.Application.Settings;
    using Client.Management.DeviceReporting;
    using Client.Management.DeviceReporting.Private;
    using Client.Management.WorkspaceCameraManagement.ManagementView.DeviceList;
    using Client.Properties;

    using WindowsClientApi.DeviceHandling.Devices;
    using WindowsClientApi.Services.DeviceReporting;

    using InformationType = WindowsClientApi.Services.DeviceReporting.InformationType;

    /// <summary>
    /// The server report.
    /// </summary>
    internal class ServerReport : IServerReport
    {
        #region Fields

        /// <summary>
        ///     The view service.
        /// </summary>
        private readonly IViewService viewService;

        /// <summary>
        ///     The service base provider.
        /// </summary>
        private readonly IServiceBaseProvider serviceBaseProvider;

        /// <summary>
        ///     The application settings service.
        /// </summary>
        private readonly IApplicationSettingsService applicationSettingsService;

        /// <summary>
        /// The client configuration sheet provider
        /// </summary>
        private readonly Func<ClientConfigurationSheet> clientConfigurationSheetProvider;

        /// <summary>
        /// The device reporting service
        /// </summary>
        private readonly IDeviceReportingService deviceReportingService;

        /// <summary>
        ///   The device cache.
        /// </summary>
        private readonly IDeviceCache deviceCache;

        #endregion

        #region Constructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="ServerReport" /> class.
        /// </summary>
        /// <param name="viewService">
        ///     The view service.
        /// </param>
        /// <param name="serviceBaseProvider">
        /// The service base provider.
        /// </param>
        /// <param name="applicationSettingsService">
        /// The application settings service.
        /// </param>
        /// <param name="clientConfigurationSheetProvider">
        /// The client Configuration Sheet Provider.
        /// </param>
        /// <param name="deviceReportingService">
        /// The device reporting service
        /// </param>
        /// <param name="deviceCache">
        /// The device cache.
        /// </param>
        public ServerReport(
            IViewService viewService, 
            IServiceBaseProvider serviceBaseProvider, 
            IApplicationSettingsService applicationSettingsService, 
            Func<ClientConfigurationSheet> clientConfigurationSheetProvider, 
            IDeviceReportingService deviceReportingService,
            IDeviceCache deviceCache)
        {
            this.viewService = viewService;
            this.serviceBaseProvider = serviceBaseProvider;
            this.applicationSettingsService = applicationSettingsService;
            this.clientConfigurationSheetProvider = clientConfigurationSheetProvider;
            this.deviceReportingService = deviceReportingService;
            this.deviceCache = deviceCache;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Get server report data.
        /// </summary>
        /// <param name="owner">
        /// The owner.
        /// </param>
        /// <param name="serverId">
        /// The server Id.
        /// </param>
        /// <param name="includeDB">
        /// Indicates whether to include the database.
        /// </param>
        /// <param name="outputFilePath">The full path to the file where the report should be saved.</param>
        /// <param name="openFolder">
        /// Should the folder where the report "report file" be saved be opened when the task is finished
        /// </param>
        public void GetServerReport(IViewModelBase owner, ServerId serverId, string outputFilePath, bool openFolder, bool includeDB)
        {
            Log.Debug("Starting Get server report");

            // Settings are saved first so that the client configuration sheet generated below
            // reflects the current, persisted settings.
            this.applicationSettingsService.Save();

            var sheet = this.clientConfigurationSheetProvider.Invoke();

            // The XML is generated once and reused: it is passed raw to the server task and also
            // converted to HTML, so both forms describe the same snapshot.
            var clientConfigurationXml = sheet.GenerateXml();
            var clientConfigurationSheet = sheet.ConvertToHtml(clientConfigurationXml);

            // The device cache is copied to a list so that the filter below works on one fixed
            // snapshot even if the cache changes during the report.
            var devices = this.deviceCache.Devices.ToList();
            // Only devices not marked Disconnected are sent to the device report; an empty list is
            // passed through as is when every device is disconnected.
            var connectedDeviceIds = devices
                .Where(device => device.NetworkStatus != NetworkStatus.Disconnected)
                .Select(device => device.DeviceId)
                .ToList();

            // Every value of InformationType is requested, so a new enum member is included in the
            // report without changing this code.
            var informationTypes = Enum.GetValues(typeof(InformationType)).Cast<InformationType>().ToList();

            string reportString;
            try
            {
                // A DeviceReportingException aborts the whole server report; no server task is
                // created and no file is written.
                reportString = this.deviceReportingService.CreateReportAsString(owner, connectedDeviceIds, informationTypes);
            }
            catch (DeviceReportingException e)
            {
                Log.Warn("Device report failed with DeviceReportingException {0}", e.Message);
                this.viewService.ShowMessageBox(
                    owner,
                        Resources.ServerReport_GetServerReport_Failed,
                        Resources.ServerReport_GetServerReport_Title,
                    System.Windows.MessageBoxButton.OK,
                    System.Windows.MessageBoxImage.Warning);
                return;
            }

            // The server task is only started, not awaited, so this method returns before the
            // report file exists.
            var serverReportService = this.serviceBaseProvider.GetService<ServerReportService>(serverId);
            var task = serverReportService.CreateGetServerReportTask(owner, outputFilePath, openFolder, includeDB, clientConfigurationXml, clientConfigurationSheet, reportString);
            task.BeginTaskAsync();
        }

        /// <summary>
        ///     Get client configuration sheet data
        /// </summary>
        /// <param name="owner">
        ///     The owner.
        /// </param>
        /// <param name="outputFilePath">The output file path.</param>
        /// <exception cref="System.ArgumentNullException">owner</exception>
        public bool GetClientConfigurationSheet(System.Windows.Window owner, string outputFilePath)
        {
            // The owner is required because it is the parent of the error message box shown on
            // failure.
            if (owner == null)
            {
                throw new System.ArgumentNullException("owner");
            }

            Log.Debug("Starting Get client configuration sheet");
            var sheet = this.clientConfigurationSheetProvider.Invoke();
            var confData = sheet.ConvertToHtml(sheet.GenerateXml());

            // Only IOException and UnauthorizedAccessException are handled; any other exception
            // from the write propagates to the caller without deleting the file.
            try
            {
                File.WriteAllText(outputFilePath, confData);
                return true;
            }
            catch (IOException ioException)
            {
                Log.Error("Could not save the client configuration sheet {0}", ioException);
            }
            catch (UnauthorizedAccessException unauthorizedAccessException)
            {
                Log.Error("Could not save the client configuration sheet {0}", unauthorizedAccessException);
            }

            // A failed write may leave a partial file behind, so it is removed before the error is
            // reported.
            FileUtilities.TryDelete(outputFilePath);
            ShowConfigurationSheetErrorMessage(owner);
            return false;
        }

        /// <summary>
        /// Get configuration sheet data from a remote computer.
        /// </summary>
        /// <param name="owner">
        /// The owner.
        /// </param>
        /// <param name="serverId">
        /// The server Id.
        /// </param>
        /// <param name="outputFilePath">
        /// The full path and name of the file to save.
        /// </param>
        /// <returns>
        /// If success true else false.
        /// </returns>
        public bool GetServerConfigurationSheet(
            System.Windows.Window owner, 
            ServerId serverId,
            string outputFilePath)
        {
            if (owner == null)
            {
                throw new System.ArgumentNullException("owner");
            }

            Log.Debug("Starting Get server configuration sheet");
            using (var progressDialog = new ProgressDialog())
            {
                progressDialog.Title = Resources.ServerReport_GetConfigurationSheet_Title;
                progressDialog.Description = Resources.ServerReport_GetConfigurationSheet;
                progressDialog.Owner = owner;

                var reportService = this.serviceBaseProvider.GetService<ServerReportService>(serverId);
                progressDialog.AsyncTask = reportService.CreateGetConfigurationSheetTask(outputFilePath);

                var result = progressDialog.ShowDialog();
                // ShowDialog returns null or false for both cancellation and failure, so
                // AsyncTaskCompleted is inspected below to tell them apart.
                if (result.GetValueOrDefault() == true)
                {
                    Log.Debug("Got server configuration sheet successfully");
                    return true;
                }

                // A cancelled task shows no error message; only a real failure is reported to the
                // user.
                if (!progressDialog.AsyncTaskCompleted.Cancelled)
                {
                    Log.Warn("Task error: {0}", progressDialog.AsyncTaskCompleted.Error);
                    ShowConfigurationSheetErrorMessage(owner);
                }

                // The output file is deleted on both cancellation and failure so no partial sheet
                // is left behind.
                FileUtilities.TryDelete(outputFilePath);
                return false;
            }
        }

        private static void ShowConfigurationSheetErrorMessage(System.Windows.Window owner)
        {
            if (owner == null)
            {
                throw new ArgumentNullException("owner");
            }

            // This method is static, so the view service is resolved through the service locator
            // rather than the injected field.
            var viewService = Telvonex.ClientCommunication.Prism.ServiceLocator.Get<IViewService>();
            viewService.ShowMessageBox(
                owner,
                Resources.ServerReport_GetConfigurationSheet_Failed,
                Resources.ServerReport_GetConfigurationSheet_Title,
                System.Windows.MessageBoxButton.OK,
                System.Windows.MessageBoxImage.Error);
        }

        #endregion
    }
}
