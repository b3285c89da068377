/*
 * Backs the database maintenance panel: it holds the backup folder and retention settings, tracks
 * the service status and runs the maintenance flow. The run command and the startup path both go
 * through RunDatabaseMaintainerAsync. On a UAC system without admin rights, that method asks the
 * startup service to restart as administrator with the MaintainDatabase option. An instance whose
 * startup options carry that option marks it handled in OnLoadedAsync and runs the flow. The flow
 * fetches maintenance information, checks disk space, asks for confirmation with an estimated time
 * and opens the progress dialog.
 */
using System;
using System.Globalization;
using System.Linq.Expressions;
using System.ServiceProcess;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Admin.Database;
using Admin.Process;
using Admin.Properties;
using Admin.ServiceControl;
using Telvonex.Core.Logging;
using Telvonex.UI.Controls.Browse;
using Telvonex.UI.Modules.Uac;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.Validation;
using Telvonex.UI.UIDispatcher;
using Admin.UI.DatabaseMaintenance;
using Admin.UI.ValidationRules;
using CA.Core.OS;
using DatabaseMaintenance;
using DatabaseMaintenance.Exceptions;

namespace Admin.UI
{
    public class DatabaseControlViewModel : ViewModelBase, IDatabaseControlViewModel
    {
        private readonly IViewService viewService;
        private readonly IDispatcherService dispatcherService;
        private readonly IDatabaseMaintenanceService databaseMaintenanceService;
        private readonly IServiceControlService serviceControlService;
        private readonly IStartupService startupService;
        private readonly Data.IAdminConfiguration adminConfiguration;
        private readonly IServiceStatus serviceStatus;

        public DatabaseControlViewModel(IViewService viewService, IDispatcherService dispatcherService,
                                        IDatabaseMaintenanceService databaseMaintenanceService,
                                        IServiceControlService serviceControlService,
                                        IStartupService startupService,
                                        Data.IAdminConfiguration adminConfiguration,
                                        IServiceStatus serviceStatus)
        {
            this.viewService = viewService;
            this.dispatcherService = dispatcherService;
            this.databaseMaintenanceService = databaseMaintenanceService;
            this.serviceControlService = serviceControlService;
            this.startupService = startupService;
            this.adminConfiguration = adminConfiguration;
            this.serviceStatus = serviceStatus;
            // Status changes recompute IsDatabaseMaintenanceAllowed and make WPF requery command
            // state.
            serviceStatus.StatusChanged += ServiceStatus_StatusChanged;

            BrowseViewModel = new FolderBrowserControlViewModel();

            // Validation targets the text form, because DaysToKeepBackup reports null for text
            // that does not parse.
            RegisterValidators(() => DaysToKeepBackupAsString, new DaysToKeepBackupValidation());

            RunCommand = new RelayCommandAsync(RunDatabaseMaintainerAsync);
        }

        public FolderBrowserControlViewModel BrowseViewModel { get; private set; }

        public string DaysToKeepBackupAsString
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Derived from the text: "30" gives 30, while "", "abc" or a number past the int range
        /// gives null. The setter rewrites the text, and a null value becomes an empty string.
        /// </summary>
        public int? DaysToKeepBackup
        {
            get
            {
                int days;
                if (!int.TryParse(DaysToKeepBackupAsString, out days))
                    return null;

                return days;
            }
            set
            {
                Set(value);
                DaysToKeepBackupAsString = value.ToString();
            }
        }

        public string BackupNote
        {
            get { return adminConfiguration.BackupNote; }
        }

        public bool IsModificationsAllowed
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public bool IsDatabaseMaintenanceAllowed
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public ICommand RunCommand { get; private set; }

        /// <summary>
        /// Retention goes through DaysToKeepBackup so the text field is filled too, and the folder
        /// becomes the browse view model's path.
        /// </summary>
        public void PopulateValues(string backupDir, int? daysToKeepBackup)
        {
            DaysToKeepBackup = daysToKeepBackup;

            BrowseViewModel.Path = backupDir;
        }

        /// <summary>
        /// The current service status is read up front rather than waiting for the first
        /// StatusChanged event.
        /// </summary>
        public override async Task OnLoadedAsync()
        {
            Log.Info("OnLoaded, StartupOptions = {0}", startupService.StartupOptions);

            UpdateServiceStatus();

            if (startupService.StartupOptions != null)
            {
                // The option is marked handled before the maintenance run is awaited.
                if (startupService.StartupOptions.StartupOption == StartupOption.MaintainDatabase)
                {
                    startupService.StartupOptions.SetStartCommandHandled();

                    Log.Info("Running database maintenance as startup command.");
                    await RunDatabaseMaintainerAsync();
                }
            }
        }

        private void RunDatabaseMaintenanceAsAdministrator()
        {
            startupService.RestartAsAdministrator(StartupOption.MaintainDatabase);
        }

        private async Task RunDatabaseMaintainerAsync()
        {
            Log.Info("Running database maintainer.");

            // Only UAC-capable Windows without admin rights takes the restart path; otherwise the
            // flow continues in this process.
            if (WindowsVersion.IsUacOS && !UacUtilities.HasAdminPrivileges())
            {
                Log.Info("Restarting the application as administrator.");
                // This instance stops here once the restart is asked for, so the checks below run
                // only in the elevated instance.
                RunDatabaseMaintenanceAsAdministrator();
                return;
            }

            MaintenanceInformation maintenanceInformation;
            // Two failures end the flow with a message box: a missing database and a failed
            // connection. Any other exception is not caught here and leaves the returned task
            // faulted.
            try
            {
                maintenanceInformation = await databaseMaintenanceService.GetMaintenanceInformationAsync();
            }
            catch (DatabaseNotFoundException exception)
            {
                Log.Error("The database is not found: {0}", exception.Message);

                viewService.ShowMessageBox(this, Resources.DatabaseMaintainer_CantFindTheDatabase, Resources.DatabaseMaintainer_DatabaseMaintenance,
                                           MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }
            catch (DatabaseConnectException exception)
            {
                viewService.ShowMessageBox(this, Resources.DatabaseMaintainer_CantConnectToTheDatabase, Resources.DatabaseMaintainer_DatabaseMaintenance,
                                           MessageBoxButton.OK, MessageBoxImage.Asterisk);

                Log.Error("The database is not found: {0}", exception.Message);
                return;
            }

            // Disk space is judged against the database size. On failure, the required minimum is
            // computed from the same size and formatted by DataSizeConverter, so 2,147,483,648
            // bytes shows as 2.00 GB.
            if (!await databaseMaintenanceService.ValidateDiskspaceAsync(maintenanceInformation.DatabaseSize))
            {
                long minimumFreeSpace = databaseMaintenanceService.GetMinimumFreeSpace(maintenanceInformation.DatabaseSize);
                string minimumFreeSpaceText = DataSizeConverter.GetByteSizeText(minimumFreeSpace);

                viewService.ShowMessageBox(this, 
                            string.Format(Resources.DatabaseMaintainer_MinimumDiskspaceMessage, minimumFreeSpaceText), 
                            Resources.DatabaseMaintainer_DatabaseMaintenance, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }

            // The two items of the estimated time fill the first two placeholders of the
            // confirmation text, formatted with the current culture.
            string message = string.Format(CultureInfo.CurrentCulture,
                                           Resources.DatabaseMaintainer_RunQuestion,
                                           maintenanceInformation.EstimatedTime.Item1,
                                           maintenanceInformation.EstimatedTime.Item2);

            MessageBoxResult result = viewService.ShowMessageBox(this, message, Resources.DatabaseMaintainer_DatabaseMaintenance, MessageBoxButton.YesNo, MessageBoxImage.Question);

            // Only an explicit No cancels; any other result goes on to the dialog.
            if (result == MessageBoxResult.No)
                return;

            // Each run gets a new dialog view model that shares this view model's services.
            // ShowDialog receives this view model as its first argument.
            var databaseMaintenanceDialogViewModel =
                new DatabaseMaintenanceDialogViewModel(databaseMaintenanceService, dispatcherService, viewService, serviceControlService);

            viewService.ShowDialog<DatabaseMaintenanceDialog>(this, databaseMaintenanceDialogViewModel);
        }

        private void UpdateServiceStatus()
        {
            ServiceControllerStatus status = serviceStatus.CurrentStatus;

            // Only StartPending and StopPending block maintenance, so Running, Stopped and Paused
            // all allow it.
            IsDatabaseMaintenanceAllowed = status != ServiceControllerStatus.StartPending
                                           && status != ServiceControllerStatus.StopPending;
        }

        private void ServiceStatus_StatusChanged(object sender, EventArgs e)
        {
            UpdateServiceStatus();
            // Makes WPF re-evaluate CanExecute on commands, since the allowed flag may have just
            // changed.
            CommandManager.InvalidateRequerySuggested();
        }
    }
}
