/*
 * View model behind the status panel, which keeps a localized StatusText in step with the service
 * and its database upgrade and exposes start, stop and restart commands. Events from
 * IServiceStatus drive the text. Upgrade changes go through UpdateUpgradeStatus, which prefers
 * backup or upgrade progress and otherwise falls back to UpdateStatus, while plain service changes
 * call UpdateStatus directly. The constructor subscribes first, builds the commands, then computes
 * the initial text.
 */
namespace Admin.UI.Status
{
    using System;
    using System.Globalization;
    using Telvonex.UI.Mvvm;
    using System.ServiceProcess;
    using System.Windows.Input;
    using Commands;
    using Components.StatusReceiving;
    using Process;
    using Properties;

    public class StatusControlViewModel : ViewModelBase, IStatusControlViewModel
    {
        private readonly IServiceStatus serviceStatus;
        /// <summary>
        /// Each command provider receives this view model as the command's owner; the commands are
        /// built once in CreateCommands.
        /// </summary>
        private readonly Func<IViewModelBase, StartServiceCommand> startServiceCommandProvider;
        private readonly Func<IViewModelBase, StopServiceCommand> stopServiceCommandProvider;
        private readonly Func<IViewModelBase, RestartServiceCommand> restartServiceCommandProvider;

        public StatusControlViewModel(
            IServiceStatus serviceStatus,
            Func<IViewModelBase, StartServiceCommand> startServiceCommandProvider,
            Func<IViewModelBase, StopServiceCommand> stopServiceCommandProvider,
            Func<IViewModelBase, RestartServiceCommand> restartServiceCommandProvider)
        {
            this.serviceStatus = serviceStatus;
            this.startServiceCommandProvider = startServiceCommandProvider;
            this.stopServiceCommandProvider = stopServiceCommandProvider;
            this.restartServiceCommandProvider = restartServiceCommandProvider;

            this.serviceStatus.StatusChanged += this.HandleStatusChanged;
            this.serviceStatus.UpgradeStatusChanged += this.HandleUpgradeStatusChanged;

            this.CreateCommands();
            // Starts from the upgrade check, so an upgrade already in progress is shown instead of
            // the plain service state.
            this.UpdateUpgradeStatus();
        }

        public ICommand StartServiceCommand { get; private set; }

        public ICommand StopServiceCommand { get; private set; }

        public ICommand RestartServiceCommand { get; private set; }

        public string StatusText
        {
            get => this.Property(() => this.StatusText);
            set => this.Property(() => this.StatusText, value);
        }

        /// <summary>
        /// Static captions for binding in XAML; each read goes to the resource again.
        /// </summary>
        public static string StopString => Resources.StatusControl_Stop;

        public static string StartString => Resources.StatusControl_Start;

        public static string RestartString => Resources.StatusControl_Restart;

        // Avoid lambda expressions in this method as we do not want extra classes and they're very slow to execute.
        internal void UpdateUpgradeStatus()
        {
            UpgradeStatus upgradeStatus = this.serviceStatus.CurrentUpgradeStatus;

            // Example: in Upgrading mode with current version 5 and target 7, Status_Upgrade is
            // formatted with 5 then 7 as its two arguments; when neither upgrade mode matches, the
            // service state decides the text.
            if (upgradeStatus.Mode == UpgradeMode.BackingUp)
            {
                this.StatusText = Resources.NotifyIcon_ToolTip_DatabaseBackup;
            }
            else if (upgradeStatus.Mode == UpgradeMode.Upgrading)
            {
                this.StatusText = string.Format(
                    CultureInfo.CurrentCulture,
                    Resources.Status_Upgrade,
                    upgradeStatus.CurrentDatabaseVersion,
                    upgradeStatus.UpgradeTargetVersion);
            }
            else
            {
                this.UpdateStatus();
            }
        }

        // Avoid lambda expressions in this method as we do not want extra classes and they're very slow to execute.
        internal void UpdateStatus()
        {
            ServiceControllerStatus serviceControllerStatus = this.serviceStatus.CurrentStatus;

            // Each of the seven controller states maps to its own resource string; an unknown
            // value leaves StatusText unchanged.
            switch (serviceControllerStatus)
            {
                case ServiceControllerStatus.ContinuePending:
                    this.StatusText = Resources.Status_ContinuePending;
                    break;
                case ServiceControllerStatus.PausePending:
                    this.StatusText = Resources.Status_PausePending;
                    break;
                case ServiceControllerStatus.Paused:
                    this.StatusText = Resources.Status_Paused;
                    break;
                case ServiceControllerStatus.Running:
                    this.StatusText = Resources.Status_Running;
                    break;
                case ServiceControllerStatus.StartPending:
                    this.StatusText = Resources.Status_StartPending;
                    break;
                case ServiceControllerStatus.StopPending:
                    this.StatusText = Resources.Status_StopPending;
                    break;
                case ServiceControllerStatus.Stopped:
                    this.StatusText = Resources.Status_Stopped;
                    break;
            }
        }

        private void CreateCommands()
        {
            // Commands are created after the providers are stored and before the first text
            // update, and are never replaced.
            this.StartServiceCommand = this.startServiceCommandProvider(this);
            this.StopServiceCommand = this.stopServiceCommandProvider(this);
            this.RestartServiceCommand = this.restartServiceCommandProvider(this);
        }

        private void HandleStatusChanged(object sender, EventArgs e)
        {
            // This skips the upgrade check, so during an upgrade a service change replaces the
            // upgrade text until the next upgrade event.
            this.UpdateStatus();
            // Makes WPF re-query CanExecute for all commands so the buttons reflect the new
            // service state without waiting for user input.
            CommandManager.InvalidateRequerySuggested();
        }

        private void HandleUpgradeStatusChanged(object sender, EventArgs e)
        {
            // Upgrade events only refresh the text; command availability is not re-queried here.
            this.UpdateUpgradeStatus();
        }
    }
}
