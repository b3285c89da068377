/*
 * View model for the tools panel, exposing database maintenance, a system report, network capture
 * toggling, opening the capture tool's web page, server restart and certificate authority reset as
 * bindable commands. Service status events decide whether maintenance is allowed and make WPF
 * requery command availability. Capture-service state events refresh the capture button's text,
 * flags and availability. Maintenance needs administrator rights: without them the app asks for an
 * elevated relaunch with a maintenance startup option, which OnLoaded detects and acts on.
 */
namespace ServiceControl.UI.Tools
{
    using System;
    using System.Diagnostics;
    using System.ServiceProcess;
    using System.Threading;
    using System.Windows.Input;
    using Telvonex.Core.Logging;
    using Telvonex.Core.Text;
    using Telvonex.Core.Threading.CrashOnFaulted;
    using Telvonex.UI.Modules.Uac;
    using Telvonex.UI.Mvvm;
    using Telvonex.UI.UIDispatcher;
    using CA.Core.FileSystem;
    using ServiceControl.Components.NetworkLogging;
    using ServiceControl.Database;
    using ServiceControl.Process;
    using ServiceControl.Service;
    using ServiceControl.UI.Commands;
    using ServiceControl.UI.DatabaseMaintenance;

    public class ToolsControlViewModel : ViewModelBase, IToolsControlViewModel
    {
        private readonly IDatabaseMaintenanceService databaseMaintenanceService;
        private readonly IDispatcherService dispatcherService;
        private readonly IServiceControlService serviceControlService;
        private readonly IAcsServiceStatus acsServiceStatus;
        private readonly IStartupService startupService;
        private readonly IViewService viewService;
        private readonly Func<RestartAcsServiceCommand> restartAcsServiceCommandProvider;
        private readonly Func<ResetCertificateAuthorityCommand> resetCACommandProvider;
        private readonly IWiresharkService wiresharkService;
        /// <summary>
        /// Source for the capture started here; its token goes to the capture call, and cancelling
        /// it is how a toggle ends capture. It is null until a capture is started from this
        /// instance.
        /// </summary>
        private CancellationTokenSource networkLoggingCts;
        /// <summary>
        /// Passed to the source constructor, so a capture left running is cancelled automatically
        /// after one hour.
        /// </summary>
        private readonly TimeSpan networkLoggingTimeout = TimeSpan.FromHours(1);
        /// <summary>
        /// Serialises toggles so a start and a stop cannot interleave on the source field.
        /// </summary>
        private readonly object networkLoggingLock = new object();

        public ToolsControlViewModel(
            IDatabaseMaintenanceService databaseMaintenanceService,
            IDispatcherService dispatcherService,
            IServiceControlService serviceControlService,
            IAcsServiceStatus acsServiceStatus,
            IStartupService startupService,
            IViewService viewService,
            Func<OpenSystemReportToolCommand> openSystemReportProvider,
            IWiresharkService wiresharkService,
            Func<RestartAcsServiceCommand> restartAcsServiceCommandProvider,
            Func<ResetCertificateAuthorityCommand> resetCACommandProvider)
        {
            this.databaseMaintenanceService = databaseMaintenanceService;
            this.dispatcherService = dispatcherService;
            this.serviceControlService = serviceControlService;
            this.acsServiceStatus = acsServiceStatus;
            this.startupService = startupService;
            this.viewService = viewService;
            this.wiresharkService = wiresharkService;
            this.restartAcsServiceCommandProvider = restartAcsServiceCommandProvider;
            this.resetCACommandProvider = resetCACommandProvider;
            this.acsServiceStatus.StatusChanged += this.ServiceStatusChanged;

            CreateCommands(openSystemReportProvider);

            // Every capture state change, including one caused by a toggle here, rebuilds the
            // capture properties and re-enables the button if capture is available.
            this.wiresharkService.MonitoringStateChanged += (_, args) =>
            {
                UpdateNetworkLoggingState();
            };
        }

        public string NetworkLoggingButtonText
        {
            get { return Get<string>(); }
            private set { Set(value); }
        }

        public Uri WireSharkUrl => new Uri("https://www.wireshark.org/");

        public bool IsNetworkLoggingEnabled
        {
            get => Get<bool>();
            private set => Set(value);
        }

        public bool IsNetworkLoggingAvailable
        {
            get => Get<bool>();
            private set => Set(value);
        }

        public bool IsDatabaseMaintenanceAllowed
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public bool IsAdmin => UacUtilities.HasAdminPrivileges();

        /// <summary>
        /// Backs the capture command's CanExecute. It is cleared while a toggle is in flight and
        /// restored by UpdateNetworkLoggingState or by a cancelled file dialog.
        /// </summary>
        private bool networkLoggingButtonAvailability = true;

        public ICommand RunMaintenanceCommand { get; set; }
        public ICommand RunSystemReportCommand { get; set; }

        public ICommand RunNetworkLoggingCommand { get; set; }

        public ICommand OpenWiresharkUrl { get; set; }

        public ICommand ResetCaRootCommand { get; set; }

        public ICommand RestartServerCommand { get; set; }

        public override void OnLoaded()
        {
            Log.Info("OnLoaded, StartupOptions = {0}", this.startupService.StartupOptions);

            UpdateServiceStatus();
            UpdateNetworkLoggingState();

            // This option is set when the app was relaunched by RunDatabaseMaintainer. It is
            // marked handled, then maintenance runs, and in an elevated process it goes straight
            // to the dialog.
            if (startupService.StartupOptions?.StartupOption == StartupOption.MaintainDatabase)
            {
                startupService.StartupOptions.SetStartCommandHandled();
                Log.Info($"Running database maintenance as startup command.");
                RunDatabaseMaintainer();
            }
        }

        private void CreateCommands(Func<OpenSystemReportToolCommand> openSystemReportProvider)
        {
            this.RunMaintenanceCommand = new RelayCommand(this.RunDatabaseMaintainer);
            this.RunSystemReportCommand = openSystemReportProvider();
            // Enabled only while the availability flag is true, so the button is greyed out during
            // a toggle and whenever capture is unavailable.
            this.RunNetworkLoggingCommand = new RelayCommand(ToggleNetworkLogging, () => this.networkLoggingButtonAvailability);
            // UseShellExecute makes the OS open the address in the default browser instead of
            // trying to run it as an executable.
            this.OpenWiresharkUrl = new RelayCommand(() => Process.Start(new ProcessStartInfo(this.WireSharkUrl.ToString()) { UseShellExecute = true }));
            this.RestartServerCommand = restartAcsServiceCommandProvider();
            this.ResetCaRootCommand = resetCACommandProvider();
        }

        private bool RestartAndRunAsAdministrator(StartupOption startupOption)
        {
            return this.startupService.RestartAsAdministrator(startupOption);
        }

        private void RunDatabaseMaintainer()
        {
            Log.Info("ControlEvent - Start database maintainer");

            Log.Info("Running database maintainer.");
            // Without elevation this instance does no maintenance: it requests an elevated
            // relaunch carrying MaintainDatabase and returns whether or not the relaunch
            // succeeded.
            if (!IsAdmin)
            {
                Log.Info($"Try Restarting the application as administrator.");

                if (RestartAndRunAsAdministrator(StartupOption.MaintainDatabase))
                {
                    Log.Info("Restarting...");
                }

                return;
            }

            var viewModel = new DatabaseMaintenanceDialogViewModel(databaseMaintenanceService, dispatcherService, viewService, serviceControlService);

            // Queued on the UI thread rather than shown inline, so this call returns before the
            // dialog opens.
            dispatcherService.BeginDispatchOnUIThread(() => viewService.ShowDialog<DatabaseMaintenanceDialog>(this, viewModel));
        }

        private void UpdateServiceStatus()
        {
            var status = this.acsServiceStatus.CurrentStatus;
            // Maintenance is blocked only during a transition: StartPending or StopPending gives
            // false, while Running, Stopped or Paused gives true.
            IsDatabaseMaintenanceAllowed = status != ServiceControllerStatus.StartPending
                                       && status != ServiceControllerStatus.StopPending;
        }

        private void ServiceStatusChanged(object sender, EventArgs e)
        {
            UpdateServiceStatus();

            // Makes WPF re-evaluate CanExecute on all commands so the buttons reflect the new
            // service state.
            CommandManager.InvalidateRequerySuggested();
        }

        private void ToggleNetworkLogging()
        {
            Log.Info("ControlEvent - Toggle network logging");

            var status = wiresharkService.IsEnabled ? "enabled" : "disabled";
            Log.Info($"Toggling network logging - current state is {status}");

            lock (networkLoggingLock)
            {
                // Disabled before any work so a second click cannot start another toggle. After a
                // start or stop it stays disabled until the state-change event refreshes it.
                networkLoggingButtonAvailability = false;

                if (wiresharkService.IsEnabled)
                {
                    Log.Info($"Logging enabled - disabling it");
                    // Capture is stopped by cancelling the token handed to the capture call; the
                    // ?. skips this when no source exists.
                    networkLoggingCts?.Cancel();
                    networkLoggingCts = null;
                }
                else
                {
                    // The file dialog runs inside the lock. Cancelling it re-enables the button
                    // and leaves capture off.
                    if (!TryRequestFilePath(this, out var fileName))
                    {
                        Log.Info("User canceled the filepath dialog - network logging will not be enabled");
                        networkLoggingButtonAvailability = true;
                        return;
                    }

                    networkLoggingCts = new CancellationTokenSource(networkLoggingTimeout);
                    Log.Info($"Starting networking logging to {fileName}");
                    // Not awaited, so the toggle returns at once while capture runs; the returned
                    // task is handed to CrashOnFaulted.
                    wiresharkService.StartNetworkMonitoringAsync(fileName, networkLoggingCts.Token).CrashOnFaulted();
                }
            }
        }

        private void UpdateNetworkLoggingState()
        {
            Log.Debug("Updating network logging state");

            // Availability also gates the button, so an unavailable capture service leaves it
            // disabled whatever the enabled state.
            IsNetworkLoggingAvailable = this.wiresharkService.IsAvailable();
            networkLoggingButtonAvailability = IsNetworkLoggingAvailable;

            IsNetworkLoggingEnabled = wiresharkService.IsEnabled;

            NetworkLoggingButtonText = IsNetworkLoggingEnabled
                ? Properties.Resources.NetworkLogging_Stop
                : Properties.Resources.NetworkLogging_Start;

            Log.Debug("Network logging available: {0}, Network logging enabled: {1}", IsNetworkLoggingAvailable, IsNetworkLoggingEnabled);
        }

        private bool TryRequestFilePath(IViewModelBase owner, out string filePath)
        {
            filePath = null;

            var networkTraceFileType = ".pcapng";

            // Defaults to a timestamped networktrace file with the .pcapng extension in the user's
            // documents folder. The filter offers only that type, and overwriting needs
            // confirmation.
            var settings = new SaveFileDialogSettings
            {
                AddExtension = true,
                Filter = Txt.I($"Packet capture (*{networkTraceFileType}) |*{networkTraceFileType}"),
                InitialDirectory = PathUtilities.GetMyDocumentsPath(),
                FileName = PathUtilities.GetTimestampedFileName("networktrace", networkTraceFileType, false),
                OverwritePrompt = true,
                RestoreDirectory = true,
                Title = Properties.Resources.NetworkLogging_FileDialogTitle,
                ValidateNames = true,
            };

            // Comparing with true treats anything but an explicit true, such as a null result, as
            // a cancel.
            var result = viewService.ShowSaveFileDialog(owner, settings) == true;

            if (!result)
            {
                return false;
            }

            // The chosen path is read back from the settings object passed to the dialog.
            filePath = settings.FileName;
            return true;
        }
    }
}
