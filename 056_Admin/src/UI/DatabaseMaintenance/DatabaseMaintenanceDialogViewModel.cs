/*
 * Runs database maintenance as soon as the dialog loads. The sequence is: ask to stop the service
 * if it is running, fetch the maintenance infos, check disk space for the total database size, ask
 * for confirmation showing the summed estimated time, then maintain each database in turn. Every
 * step writes timestamped lines to MaintenanceOutputText on the UI thread and to the log.
 * ReportProgress advances the bar by a share of numberOfSteps. A service that was running before
 * is started again afterwards. At the very end, the dialog is marked finished with the bar at 100.
 */
namespace Admin.UI.DatabaseMaintenance
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Text;
    using System.Threading.Tasks;
    using System.Windows;

    using Admin.Database;
    using Admin.Properties;
    using Admin.ServiceControl;

    using Telvonex.Core.Logging;
    using Telvonex.Core.Threading;
    using Telvonex.UI.Mvvm;
    using Telvonex.UI.UIDispatcher;

    using global::DatabaseMaintenance;
    using global::DatabaseMaintenance.Exceptions;

    public class DatabaseMaintenanceDialogViewModel : DialogViewModelBase
    {
        /// <summary>
        /// Used as the wait limit for both stopping and starting the service.
        /// </summary>
        private static readonly TimeSpan ServiceTimeout = TimeSpan.FromSeconds(120);

        private readonly IDatabaseMaintenanceService databaseMaintenanceService;
        private readonly IDispatcherService dispatcherService;
        private readonly IViewService viewService;
        private readonly IServiceControlService serviceControlService;
        /// <summary>
        /// Set in GetMaintenanceInfosAsync and read by ReportProgress to size each progress
        /// increment.
        /// </summary>
        private int numberOfSteps;

        public DatabaseMaintenanceDialogViewModel(
            IDatabaseMaintenanceService databaseMaintenanceService,
            IDispatcherService dispatcherService,
            IViewService viewService,
            IServiceControlService serviceControlService)
        {
            this.databaseMaintenanceService = databaseMaintenanceService;
            this.dispatcherService = dispatcherService;
            this.viewService = viewService;
            this.serviceControlService = serviceControlService;
            IsFinished = false;
            ProgressValue = 0;
        }

        public bool IsFinished
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public string MaintenanceOutputText
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        public double ProgressValue
        {
            get { return Get<double>(); }
            set { Set(value); }
        }

        public Visibility ProgressBarVisibility
        {
            get { return Get<Visibility>(); }
            set { Set(value); }
        }

        public override async Task OnLoadedAsync()
        {
            try
            {
                await StartDatabaseMaintenanceAsync();
            }
            finally
            {
                // The finally block marks the dialog finished with a full bar even after a
                // cancellation, a failure or an exception.
                IsFinished = true;
                ProgressValue = 100.0;
            }
        }

        private async Task StartDatabaseMaintenanceAsync()
        {
            // The status is captured before anything happens, so only a service that was running
            // beforehand is started again.
            bool wasRunning = serviceControlService.IsServiceRunning;
            if (wasRunning && (!ShouldServiceBeStopped() || !await TryStopServiceAsync()))
            {
                // Declining, or a failed stop, returns before the try block, so the restart in
                // finally is skipped.
                return;
            }

            try
            {
                var maintenanceInfos = await GetMaintenanceInfosAsync();
                // A null list means the database was not found or could not be reached, and that
                // has already been reported. An empty list ends the run without any message.
                if (maintenanceInfos != null && maintenanceInfos.Any())
                {
                    // The disk check uses the combined size; for example, databases of 2 GB and 3
                    // GB are checked against 5 GB.
                    var totalDatabasesSize = maintenanceInfos.Sum(x => x.DatabaseSize);
                    if (await DiskHasEnoughSpaceAsync(totalDatabasesSize))
                    {
                        var totalEstimatedMaxTime = maintenanceInfos.Sum(x => x.EstimatedMaxTime);
                        if (ShouldMaintenanceBeRun(totalEstimatedMaxTime))
                        {
                            await RunDatabaseMaintenanceAsync(maintenanceInfos);
                        }
                    }
                }
            }
            finally
            {
                if (wasRunning)
                {
                    // The restart runs whether maintenance succeeded, failed, was declined at a
                    // later question, or threw.
                    await StartServiceAsync();
                }
            }
        }

        private bool ShouldServiceBeStopped()
        {
            var result = viewService.ShowMessageBox(
                this,
                Resources.DatabaseMaintainer_StopServiceQuestion,
                Resources.DatabaseMaintainer_DatabaseMaintenance,
                MessageBoxButton.YesNo,
                MessageBoxImage.Question);
            if (result == MessageBoxResult.No)
            {
                AppendToOutput(Resources.DatabaseMaintainer_CanceledByUser);
            }

            // Only Yes continues; a No answer also writes the cancellation line to the output.
            return result == MessageBoxResult.Yes;
        }

        private async Task RunDatabaseMaintenanceAsync(IReadOnlyList<MaintenanceInfo> maintenanceInfos)
        {
            AppendToOutput(Resources.DatabaseMaintainer_StartingMaintenance);
            // Reports from the maintenance service are routed to ReportProgress.
            IPartialResult<MaintenanceProgress> maintenanceProgress = new Telvonex.Core.Threading.Progress<MaintenanceProgress>(ReportProgress);
            ProgressBarVisibility = Visibility.Visible;

            // The initial value is the enum's zero value. The caller guarantees a non-empty list,
            // so the loop overwrites it at least once.
            MaintenanceResult result = 0;
            foreach (var maintenanceInfo in maintenanceInfos)
            {
                result = await databaseMaintenanceService.MaintainDatabaseAsync(maintenanceInfo, maintenanceProgress);
                // Both success results let the loop continue. The first other result stops it, and
                // the remaining databases are left untouched.
                if (result != MaintenanceResult.Success && result != MaintenanceResult.SuccessUsingDefaultBackupFolder)
                {
                    break;
                }
            }

            // Only the last database's result decides the message; for example,
            // SuccessUsingDefaultBackupFolder followed by Success is reported as plain success.
            if (result == MaintenanceResult.Success)
            {
                AppendToOutput(Resources.DatabaseMaintainer_MaintenanceCompletedSuccessfully);
            }
            else if (result == MaintenanceResult.SuccessUsingDefaultBackupFolder)
            {
                AppendToOutput(Resources.DatabaseMaintainer_MaintenanceCompletedSuccessfullyUsingDefaultBackupFolder);
            }
            else
            {
                // The same failure text goes into the output and into an error box.
                var messageResult = MessageConverter.MaintenanceResultToMessage(result);
                AppendToOutput(messageResult);
                AppendToOutput(Resources.DatabaseMaintainer_MaintenanceFailed);
                viewService.ShowMessageBox(
                    this,
                    messageResult,
                    Resources.DatabaseMaintainer_DatabaseMaintenance,
                    MessageBoxButton.OK,
                    MessageBoxImage.Error);
            }
        }

        private async Task<IReadOnlyList<MaintenanceInfo>> GetMaintenanceInfosAsync()
        {
            try
            {
                var maintenanceInfos = await databaseMaintenanceService.GetMaintenanceInfosAsync();
                // One step for each MaintenanceProgressStep name per database; for example, 5
                // names and 2 databases give 10 steps of 10 percent each.
                numberOfSteps = Enum.GetNames(typeof(MaintenanceProgressStep)).Length * maintenanceInfos.Count;
                return maintenanceInfos;
            }
            catch (DatabaseNotFoundException e)
            {
                Log.Error("The database is not found: {0}", e.Message);
                AppendToOutput(Resources.DatabaseMaintainer_CantFindTheDatabase);
                AppendToOutput(Resources.DatabaseMaintainer_MaintenanceFailed);

                return null;
            }
            catch (DatabaseConnectException e)
            {
                Log.Error("Can't connect to the database: {0}", e.Message);
                AppendToOutput(Resources.DatabaseMaintainer_CantConnectToTheDatabase);
                AppendToOutput(Resources.DatabaseMaintainer_MaintenanceFailed);

                return null;
            }
        }

        private async Task<bool> DiskHasEnoughSpaceAsync(long totalDatabasesSize)
        {
            if (!await databaseMaintenanceService.DiskHasEnoughSpaceAsync(totalDatabasesSize))
            {
                // The required free space is formatted for display; for example, 1610612736 bytes
                // appears as "1.50 GB".
                var diskMegabyteSize = Database.DataSizeConverter.GetByteSizeText(
                    databaseMaintenanceService.GetMinimumFreeSpace(totalDatabasesSize));
                var message = CA.Core.Properties.ResourcesExtension.FormatUI(
                    Resources.DatabaseMaintainer_MinimumDiskspaceMessage,
                    diskMegabyteSize);
                AppendToOutput(message);
                AppendToOutput(Resources.DatabaseMaintainer_MaintenanceFailed);
                viewService.ShowMessageBox(
                    this,
                    message,
                    Resources.DatabaseMaintainer_DatabaseMaintenance,
                    MessageBoxButton.OK,
                    MessageBoxImage.Information);

                // Returning false skips the time question and the maintenance, while the service
                // restart in the caller still runs.
                return false;
            }

            return true;
        }

        private bool ShouldMaintenanceBeRun(double totalEstimatedMaxTime)
        {
            // The summed estimate is formatted into the question using the current culture.
            var message = string.Format(
                CultureInfo.CurrentCulture,
                Resources.DatabaseMaintainer_RunQuestion,
                totalEstimatedMaxTime);
            var result = viewService.ShowMessageBox(
                this,
                message,
                Resources.DatabaseMaintainer_DatabaseMaintenance,
                MessageBoxButton.YesNo,
                MessageBoxImage.Question);
            if (result == MessageBoxResult.No)
            {
                AppendToOutput(Resources.DatabaseMaintainer_CanceledByUser);
            }

            return result == MessageBoxResult.Yes;
        }

        private async Task StartServiceAsync()
        {
            AppendToOutput(Resources.Maintenance_StartingService);
            // The outcome is only written to the output; no caller acts on a failed start.
            var serviceStarted = await serviceControlService.StartServiceAsync(ServiceTimeout);
            AppendToOutput(
                serviceStarted
                    ? Resources.Maintenance_ServiceSuccessfullyStarted
                    : Resources.Maintenance_CouldNotStartService);
        }

        private async Task<bool> TryStopServiceAsync()
        {
            AppendToOutput(Resources.Maintenance_StoppingService);
            var serviceStopped = await serviceControlService.StopServiceAsync(ServiceTimeout);
            if (serviceStopped)
            {
                AppendToOutput(Resources.Maintenance_ServiceSuccessfullyStopped);
            }
            else
            {
                // After a failed stop, the caller abandons the run, so the failure line is written
                // here.
                AppendToOutput(Resources.Maintenance_CouldNotStopService);
                AppendToOutput(Resources.DatabaseMaintainer_MaintenanceFailed);
            }

            return serviceStopped;
        }

        private void ReportProgress(MaintenanceProgress progress)
        {
            dispatcherService.DispatchOnUIThread(
                () =>
                    {
                        // Steps that produce no message text are skipped entirely, so they neither
                        // add a line nor advance the bar.
                        var progressText = MessageConverter.DatabaseMaintenanceStatusToMessage(
                            progress.MaintenanceProgressStep,
                            progress.Output);
                        if (string.IsNullOrEmpty(progressText))
                        {
                            return;
                        }

                        AppendToOutput(progressText);
                        // With 10 steps, each report adds 10.0. The bar may not land exactly on
                        // 100, which OnLoadedAsync sets explicitly at the end.
                        ProgressValue += 100.0 / numberOfSteps;
                    });
        }

        private void AppendToOutput(string progressText)
        {
            // The log entry is written immediately, while the on-screen append is queued to the UI
            // thread.
            Log.Info("Database maintenance: {0}", progressText);
            dispatcherService.BeginDispatchOnUIThread(
                () =>
                    {
                        // Each line is appended to the current text; a null starting text gives an
                        // empty builder, so the first line starts the output.
                        var stringBuilder = new StringBuilder(MaintenanceOutputText);
                        // Each line is prefixed with the local time, formatted using the current
                        // culture.
                        stringBuilder.AppendFormat(CultureInfo.CurrentCulture, "{0} {1}", DateTime.Now, progressText);
                        stringBuilder.AppendLine();
                        MaintenanceOutputText = stringBuilder.ToString();
                    });
        }
    }
}
