/*
 * View model for the tools page, which launches database maintenance, the system report and
 * network packet capture and keeps their availability in step with the service and the capture
 * service. On UAC systems maintenance needs administrator rights. Without them, the application
 * restarts elevated with the MaintainDatabase startup option, which OnLoaded then picks up to run
 * maintenance in the new process. Network logging either asks for a .pcapng file and starts
 * capture with a one-hour cancellation, or cancels the running capture. MonitoringStateChanged
 * events then refresh the button text and re-enable the command.
 */
namespace Admin.UI.Tools
{
    using System;
    using System.Diagnostics;
    using System.ServiceProcess;
    using System.Threading;
    using System.Windows.Input;
    using Admin.Properties;
    using Telvonex.Core.Logging;
    using Telvonex.UI.Modules.Uac;
    using Telvonex.UI.Mvvm;
    using Telvonex.UI.UIDispatcher;
    using CA.Core.IO;
    using CA.Core.OS;
    using CA.Core.Text;
    using Database;
    using UI.Commands;
    using UI.DatabaseMaintenance;
    using ServiceControl;
    using Components.NetworkLogging;
    using Process;

    public class ToolsControlViewModel : ViewModelBase, IToolsControlViewModel
    {
        private const string PcapngExtension = ".pcapng";
        private const string DefaultFilename = "networktrace";
        private readonly IDatabaseMaintenanceService databaseMaintenanceService;
        private readonly IDispatcherService dispatcherService;
        private readonly IServiceControlService serviceControlService;
        private readonly IServiceStatus serviceStatus;
        private readonly IStartupService startupService;
        private readonly IViewService viewService;
        private readonly IWiresharkService wiresharkService;
        /// <summary>
        /// Owned by the current capture: created when capture starts and cancelled and cleared when
        /// the user stops it; null while no capture was started from here.
        /// </summary>
        private CancellationTokenSource networkLoggingCts;
        /// <summary>
        /// The token source is created with this timeout, so a capture left running is cancelled
        /// after one hour.
        /// </summary>
        private readonly TimeSpan networkLoggingTimeout = TimeSpan.FromHours(1.0);
        private readonly object networkLoggingLock = new object();
        /// <summary>
        /// CanExecute of RunNetworkLoggingCommand. It is cleared at the start of each toggle and
        /// set again by UpdateNetworkLoggingState or when the file dialog is cancelled.
        /// </summary>
        private bool networkLoggingButtonAvailability = true;

        public ToolsControlViewModel(
            IDatabaseMaintenanceService databaseMaintenanceService,
            IDispatcherService dispatcherService,
            IServiceControlService serviceControlService,
            IServiceStatus serviceStatus,
            IStartupService startupService,
            IViewService viewService,
            Func<OpenSystemReportToolCommand> openSystemReportProvider,
            IWiresharkService wiresharkService)
        {
            this.databaseMaintenanceService = databaseMaintenanceService;
            this.dispatcherService = dispatcherService;
            this.serviceControlService = serviceControlService;
            this.serviceStatus = serviceStatus;
            this.startupService = startupService;
            this.viewService = viewService;
            this.wiresharkService = wiresharkService;

            this.serviceStatus.StatusChanged += this.ServiceStatusChanged;
            this.RunMaintenanceCommand = new RelayCommand(this.RunDatabaseMaintainer);
            this.RunSystemReportCommand = openSystemReportProvider();

            this.RunNetworkLoggingCommand = new RelayCommand(this.ToggleNetworkLogging, () => this.networkLoggingButtonAvailability);
            // Hands the URL to the shell, which opens it in the default browser.
            this.OpenWiresharkUrl = new RelayCommand(() => System.Diagnostics.Process.Start($"{this.WireSharkUrl}"));
            // Capture start and stop are reported back through this event, which refreshes the
            // state and re-enables the toggle button.
            this.wiresharkService.MonitoringStateChanged += (_, args) => this.UpdateNetworkLoggingState();
        }

        public string NetworkLoggingButtonText
        {
            get => this.Get<string>();
            private set => this.Set(value);
        }

        public Uri WireSharkUrl => new Uri("https://www.wireshark.org/");

        public bool IsNetworkLoggingEnabled
        {
            get => this.Get<bool>();
            private set => this.Set(value);
        }

        public bool IsNetworkLoggingAvailable
        {
            get => this.Get<bool>();
            private set => this.Set(value);
        }

        public bool IsDatabaseMaintenanceAllowed
        {
            get => this.Get<bool>();
            set => this.Set(value);
        }

        public ICommand RunMaintenanceCommand { get; }

        public ICommand RunSystemReportCommand { get; }

        public ICommand RunNetworkLoggingCommand { get; }

        public ICommand OpenWiresharkUrl { get; }

        public override void OnLoaded()
        {
            Log.Info($"{nameof(this.OnLoaded)}, StartupOptions = {this.startupService.StartupOptions}");
            this.UpdateServiceStatus();
            this.UpdateNetworkLoggingState();

            // Without startup options no maintenance runs. This branch is how an elevated restart
            // requested by RunDatabaseMaintainer continues into maintenance.
            if (this.startupService.StartupOptions?.StartupOption == StartupOption.MaintainDatabase)
            {
                this.startupService.StartupOptions.SetStartCommandHandled();

                Log.Info("Running database maintenance as startup command.");

                this.RunDatabaseMaintainer();
            }
        }

        private bool RunDatabaseMaintenanceAsAdministrator()
        {
            return this.startupService.RestartAsAdministrator(StartupOption.MaintainDatabase);
        }

        private void RunDatabaseMaintainer()
        {
            Log.Info($"{nameof(ControlEvent)} - Start database maintainer");

            Log.Info("Running database maintainer.");
            // On a UAC system without admin rights nothing runs here: the restart is requested and
            // the method returns whether or not it succeeded.
            if (WindowsVersion.IsUacOS && !UacUtilities.HasAdminPrivileges())
            {
                Log.Info("Try Restarting the application as administrator.");
                var result = this.RunDatabaseMaintenanceAsAdministrator();
                if (result)
                {
                    Log.Info("Restarting...");
                }

                return;
            }

            // A new dialog view model is built on each run.
            var viewModel = new DatabaseMaintenanceDialogViewModel(this.databaseMaintenanceService, this.dispatcherService, this.viewService, this.serviceControlService);

            // The dialog is queued on the UI thread rather than shown inline, so this method
            // returns before the dialog opens.
            this.dispatcherService.BeginDispatchOnUIThread(() => this.viewService.ShowDialog<DatabaseMaintenanceDialog>(this, viewModel));
        }

        private void UpdateServiceStatus()
        {
            ServiceControllerStatus serviceStatus = this.serviceStatus.CurrentStatus;

            // Example: Running, Stopped or Paused allow maintenance; StartPending and StopPending
            // do not.
            this.IsDatabaseMaintenanceAllowed = serviceStatus != ServiceControllerStatus.StartPending && serviceStatus != ServiceControllerStatus.StopPending;
        }

        private void ServiceStatusChanged(object sender, EventArgs e)
        {
            this.UpdateServiceStatus();
            // Re-queries CanExecute so command-bound controls pick up the new state.
            CommandManager.InvalidateRequerySuggested();
        }

        private void ToggleNetworkLogging()
        {
            Log.Info($"{nameof(ControlEvent)} - Toggle network logging");

            var state = this.wiresharkService.IsEnabled ? "enabled" : "disabled";
            Log.Info($"Toggling network logging - current state is {state}");
            // The lock serializes toggles, so two calls cannot both start a capture or both cancel
            // one.
            lock (this.networkLoggingLock)
            {
                this.networkLoggingButtonAvailability = false;

                if (this.wiresharkService.IsEnabled)
                {
                    Log.Info("Logging enabled - disabling it");
                    // Stopping here only cancels the token and drops the reference; the button
                    // stays disabled until UpdateNetworkLoggingState runs again.
                    this.networkLoggingCts?.Cancel();
                    this.networkLoggingCts = null;
                }
                else
                {
                    // After a cancelled dialog the button is re-enabled here, since nothing else
                    // was started.
                    if (!this.TryRequestFilePath(this, out var filePath))
                    {
                        Log.Info($"User canceled the filepath dialog - network logging will not be enabled");
                        this.networkLoggingButtonAvailability = true;
                        return;
                    }

                    this.networkLoggingCts = new CancellationTokenSource(this.networkLoggingTimeout);
                    Log.Info($"Starting networking logging to {filePath}");
                    // Started without awaiting; the returned task is passed to FailOnFaulted.
                    this.wiresharkService.StartNetworkMonitoringAsync(filePath, this.networkLoggingCts.Token).FailOnFaulted();
                }
            }
        }

        private void UpdateNetworkLoggingState()
        {
            Log.Debug($"Updating network logging state");
            // Availability drives both the bound flag and the command's CanExecute, so an
            // unavailable capture tool keeps the button disabled.
            this.IsNetworkLoggingAvailable = this.wiresharkService.IsAvailable();
            this.networkLoggingButtonAvailability = this.IsNetworkLoggingAvailable;
            this.IsNetworkLoggingEnabled = this.wiresharkService.IsEnabled;
            this.NetworkLoggingButtonText = this.IsNetworkLoggingEnabled ? Resources.NetworkLogging_Stop : Resources.NetworkLogging_Start;
            Log.Debug("Network logging avaiblable: {0}, Network logging enabled: {1}", this.IsNetworkLoggingAvailable, this.IsNetworkLoggingEnabled);
        }

        private bool TryRequestFilePath(IViewModelBase owner, out string filePath)
        {
            filePath = null;

            // The default name is timestamped under My Documents, the filter allows only .pcapng,
            // and choosing an existing file triggers an overwrite prompt.
            var settings = new SaveFileDialogSettings
            {
                AddExtension = true,
                Filter = Txt.I($"Packet capture (*{PcapngExtension}) |*{PcapngExtension}"),
                InitialDirectory = PathUtilities.GetMyDocumentsPath(),
                FileName = PathUtilities.GetTimestampedFileName(DefaultFilename, PcapngExtension, false),
                OverwritePrompt = true,
                RestoreDirectory = true,
                Title = Resources.NetworkLogging_FileDialogTitle,
                ValidateNames = true
            };

            var fileWasChosen = this.viewService.ShowSaveFileDialog(owner, settings);

            // Any result other than true counts as cancelled, leaving filePath null.
            if (fileWasChosen != true)
            {
                return false;
            }

            // The chosen path is read back from the same settings object passed to the dialog.
            filePath = settings.FileName;
            return true;
        }
    }
}
