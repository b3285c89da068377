/*
 * Runs database maintenance from a dialog once it loads. A running service is stopped after the
 * user agrees, and maintenance details are fetched. Free disk space is checked against the total
 * database size, the user confirms the estimated time, and each database is maintained in turn. A
 * service that was running is then started again. Every step writes a timestamped line to the
 * output text through the UI dispatcher, and each progress report advances the progress value by
 * an equal share. IsFinished and a full progress value are set at the end, whatever happened,
 * which lets the window close.
 */
namespace ServiceControl.UI.DatabaseMaintenance
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Text;
    using System.Threading.Tasks;
    using System.Windows;
    using Telvonex.Core.Logging;
    using Telvonex.Core.Threading;
    using Telvonex.UI.Mvvm;
    using Telvonex.UI.UIDispatcher;
    using CA.Core.Properties;
    using global::DatabaseMaintenance;
    using global::DatabaseMaintenance.Exceptions;
    using ServiceControl.Database;
    using ServiceControl.Properties;
    using ServiceControl.Service;
    using ServiceControl.UI.Database;

    public class DatabaseMaintenanceDialogViewModel : DialogViewModelBase
    {
        /// <summary>
        /// Passed only to the restart call; the stop call takes no timeout argument.
        /// </summary>
        private static readonly TimeSpan ServiceTimeout = TimeSpan.FromSeconds(120);
        private readonly IDatabaseMaintenanceService databaseMaintenanceService;
        private readonly IDispatcherService dispatcherService;
        private readonly IViewService viewService;
        private readonly IServiceControlService serviceControlService;
        /// <summary>
        /// Expected number of progress reports, set once the maintenance infos are known;
        /// ReportProgress divides 100 by it.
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

        public bool IsFinished { get { return Get<bool>(); } set { Set(value); } }

        public string MaintenanceOutputText { get { return Get<string>(); } set { Set(value); } }

        public double ProgressValue { get { return Get<double>(); } set { Set(value); } }

        public Visibility ProgressBarVisibility { get { return Get<Visibility>(); } set { Set(value); } }

        public override async Task OnLoadedAsync()
        {
            try
            {
                await StartDatabaseMaintenanceAsync();
            }
            finally
            {
                // Set in finally, so the dialog becomes closable and the bar shows complete even
                // when maintenance is declined, fails or throws.
                IsFinished = true;
                ProgressValue = 100;
            }
        }

        private async Task StartDatabaseMaintenanceAsync()
        {
            // Remembered so that only a service this method stopped is restarted afterwards.
            bool wasRunning = serviceControlService.IsServiceRunning;

            if (wasRunning)
            {
                // Declining or failing to stop returns before the try block, so no maintenance
                // runs and no restart is attempted.
                if (!ShouldServiceBeStopped() ||
                    !await TryStopServiceAsync())
                {
                    return;
                }
            }

            try
            {
                var maintenanceInfos = await GetMaintenanceInfosAsync();

                // The checks short-circuit in order: a null or empty list, too little disk space
                // or a declined time estimate each skip maintenance, and later checks are not run.
                if (maintenanceInfos != null &&
                    maintenanceInfos.Any() &&
                    await DiskHasEnoughSpaceAsync(maintenanceInfos.Sum(x => x.DatabaseSize)) &&
                    ShouldMaintenanceBeRun(maintenanceInfos.Sum(x => x.EstimatedMaxTime)))
                {
                    await RunDatabaseMaintenanceAsync(maintenanceInfos);
                }
            }
            finally
            {
                // Runs even if a step above throws, so a service stopped here is started again.
                if (wasRunning)
                {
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

            return result == MessageBoxResult.Yes;
        }

        private async Task RunDatabaseMaintenanceAsync(IReadOnlyList<MaintenanceInfo> maintenanceInfos)
        {
            AppendToOutput(Resources.DatabaseMaintainer_StartingMaintenance);

            IPartialResult<MaintenanceProgress> maintenanceProgress = new Telvonex.Core.Threading.Progress<MaintenanceProgress>(ReportProgress);

            ProgressBarVisibility = Visibility.Visible;

            // Only the final result decides the summary: a failure that breaks the loop stays
            // here; otherwise it holds the last database's result.
            var maintenanceResult = default(MaintenanceResult);

            foreach (var maintenanceInfo in maintenanceInfos)
            {
                maintenanceResult = await databaseMaintenanceService.MaintainDatabaseAsync(maintenanceInfo, maintenanceProgress);

                // Both kinds of success move on to the next database; any other result stops the
                // loop, so later databases are not maintained.
                if (maintenanceResult != MaintenanceResult.Success &&
                    maintenanceResult != MaintenanceResult.SuccessByUsingDefaultBackupFolder)
                {
                    break;
                }
            }

            // Because only the last result is checked, the results default-backup-folder then
            // plain success end with the plain success message.
            if (maintenanceResult == MaintenanceResult.Success)
            {
                AppendToOutput(Resources.DatabaseMaintainer_MaintenanceCompletedSuccessfully);
            }
            else if (maintenanceResult == MaintenanceResult.SuccessByUsingDefaultBackupFolder)
            {
                AppendToOutput(Resources.DatabaseMaintainer_MaintenanceCompletedSuccessfullyUsingDefaultBackupFolder);
            }
            else
            {
                // The failure text goes both to the output and into an error message box.
                var message = MessageConverter.MaintenanceResultToMessage(maintenanceResult);
                AppendToOutput(message);

                AppendToOutput(Resources.DatabaseMaintainer_MaintenanceFailed);
                viewService.ShowMessageBox(this, message, Resources.DatabaseMaintainer_DatabaseMaintenance, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private async Task<IReadOnlyList<MaintenanceInfo>> GetMaintenanceInfosAsync()
        {
            IReadOnlyList<MaintenanceInfo> maintenanceInfos;

            try
            {
                // Only these two exception types become output messages and a null result; any
                // other exception propagates, and the finally blocks above still restart the
                // service and mark the dialog finished.
                maintenanceInfos = await databaseMaintenanceService.GetMaintenanceInfosAsync();
            }
            catch (DatabaseNotFoundException e)
            {
                Log.Error($"The database could not be found: {e}");
                AppendToOutput(Resources.DatabaseMaintainer_CantFindTheDatabase);
                AppendToOutput(Resources.DatabaseMaintainer_MaintenanceFailed);
                return null;
            }
            catch (DatabaseConnectException e)
            {
                Log.Error($"Could not connect to the database: {e}");
                AppendToOutput(Resources.DatabaseMaintainer_CantConnectToTheDatabase);
                AppendToOutput(Resources.DatabaseMaintainer_MaintenanceFailed);
                return null;
            }

            // One report is expected per MaintenanceProgressStep name for each database; with,
            // say, 5 names and 2 databases that is 10, so each shown report adds 10 to the
            // progress value.
            numberOfSteps = Enum.GetNames(typeof(MaintenanceProgressStep)).Length * maintenanceInfos.Count;
            return maintenanceInfos;
        }

        private async Task<bool> DiskHasEnoughSpaceAsync(long totalDatabasesSize)
        {
            if (!await databaseMaintenanceService.DiskHasEnoughSpaceAsync(totalDatabasesSize))
            {
                // The required minimum is formatted by DataSizeConverter, e.g. 3221225472 bytes
                // becomes "3.00 GB", and is shown both in the output and in a message box.
                var minimumFreeSpaceText = DataSizeConverter.GetByteSizeText(databaseMaintenanceService.GetMinimumFreeSpace(totalDatabasesSize));
                var minFreeSpace = Resources.DatabaseMaintainer_MinimumDiskspaceMessage.FormatUI(minimumFreeSpaceText);
                AppendToOutput(minFreeSpace);

                AppendToOutput(Resources.DatabaseMaintainer_MaintenanceFailed);
                viewService.ShowMessageBox(this, minFreeSpace, Resources.DatabaseMaintainer_DatabaseMaintenance, MessageBoxButton.OK, MessageBoxImage.Information);
                return false;
            }
            return true;
        }

        private bool ShouldMaintenanceBeRun(double totalEstimatedMaxTime)
        {
            // The summed estimate is inserted into the resource question as a number formatted for
            // the current culture.
            var question = string.Format(CultureInfo.CurrentCulture, Resources.DatabaseMaintainer_RunQuestion, totalEstimatedMaxTime);
            var result = viewService.ShowMessageBox(
                this,
                question,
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
            var success = await serviceControlService.StartServiceAsync(ServiceTimeout);
            AppendToOutput(success ? Resources.Maintenance_ServiceSuccessfullyStarted : Resources.Maintenance_CouldNotStartService);
        }

        private async Task<bool> TryStopServiceAsync()
        {
            AppendToOutput(Resources.Maintenance_StoppingService);
            var result = await serviceControlService.StopServiceAsync();
            if (result)
            {
                AppendToOutput(Resources.Maintenance_ServiceSuccessfullyStopped);
            }
            else
            {
                AppendToOutput(Resources.Maintenance_CouldNotStopService);
                AppendToOutput(Resources.DatabaseMaintainer_MaintenanceFailed);
            }
            return result;
        }

        private void ReportProgress(MaintenanceProgress progress)
        {
            // The update changes bound properties, so it is run through the UI dispatcher; reports
            // that map to no message neither add output nor advance the progress value.
            dispatcherService.DispatchOnUIThread(
                () =>
                {
                    var progressText = MessageConverter.DatabaseMaintenanceStatusToMessage(progress.Step, progress.Output);
                    if (string.IsNullOrEmpty(progressText))
                    {
                        return;
                    }

                    AppendToOutput(progressText);
                    // The progress value reaches 100 here only if every expected step produces
                    // text; OnLoadedAsync sets 100 at the end regardless.
                    ProgressValue += 100 / (double)numberOfSteps;
                });
        }

        private void AppendToOutput(string progressText)
        {
            // The log entry is written at once on the calling thread, while the text update is
            // queued to the UI thread.
            Log.Info("Database maintenance: {0}", progressText);
            dispatcherService.BeginDispatchOnUIThread(
                () =>
                {
                    // The whole text is rebuilt as the current value plus one line "<now>
                    // <message>" and reassigned, so the property setter sees a new value.
                    var text = new StringBuilder(MaintenanceOutputText);
                    text.AppendFormat(CultureInfo.CurrentCulture, "{0} {1}", DateTime.Now, progressText);
                    text.AppendLine();
                    MaintenanceOutputText = text.ToString();
                });
        }
    }
}
