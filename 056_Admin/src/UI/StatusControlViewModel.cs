/*
 * Turns the service's state into what the status panel shows. The constructor subscribes to the
 * StatusChanged and UpgradeStatusChanged events of IServiceStatus. It builds the three service
 * commands through injected factories that receive this view model, then calls UpdateUpgradeStatus
 * once so the panel starts out filled. UpdateUpgradeStatus shows backup or upgrade progress when
 * either is running. Otherwise it falls through to UpdateStatus, which maps the plain service
 * state to text.
 */
using System;
using System.Globalization;
using System.Linq.Expressions;
using System.ServiceProcess;
using System.Windows;
using System.Windows.Input;
using Admin.Components.UpgradeStatusReporting;
using Admin.Process;
using Admin.UI.Commands;
using Telvonex.UI.Mvvm;

namespace Admin.UI
{
    public class StatusControlViewModel : ViewModelBase, IStatusControlViewModel
    {
        private readonly IServiceStatus serviceStatus;
        /// <summary>
        /// Each factory receives the view model, so its command is built against this instance; all
        /// three are called once, in CreateCommands.
        /// </summary>
        private readonly Func<IViewModelBase, StartServiceCommand> startServiceCommandProvider;
        private readonly Func<IViewModelBase, StopServiceCommand> stopServiceCommandProvider;
        private readonly Func<IViewModelBase, RestartServiceCommand> restartServiceCommandProvider;

        public StatusControlViewModel(IServiceStatus serviceStatus,  
            Func<IViewModelBase, StartServiceCommand> startServiceCommandProvider,
            Func<IViewModelBase, StopServiceCommand> stopServiceCommandProvider,
            Func<IViewModelBase, RestartServiceCommand> restartServiceCommandProvider)
        {
            this.serviceStatus = serviceStatus;
            this.startServiceCommandProvider = startServiceCommandProvider;
            this.stopServiceCommandProvider = stopServiceCommandProvider;
            this.restartServiceCommandProvider = restartServiceCommandProvider;

            this.serviceStatus.StatusChanged += HandleStatusChanged;
            this.serviceStatus.UpgradeStatusChanged += HandleUpgradeStatusChanged;
            // The events are hooked and the commands built before the first UpdateUpgradeStatus,
            // so the commands exist before anything reads them.
            CreateCommands();
            // Sets the initial text and visibility; without it, nothing here is set until the
            // first event arrives.
            UpdateUpgradeStatus();
        }

        #region Public properties

        public ICommand StartServiceCommand { get; private set; }
        public ICommand StopServiceCommand { get; private set; }
        public ICommand RestartServiceCommand { get; private set; }

        public string StatusText
        {
            get { return Property(() => StatusText); }
            set { Property(() => StatusText, value); }
        }

        /// <summary>
        /// Static and independent of instance state: these return the same resource strings that
        /// StatusControl uses for its button labels.
        /// </summary>
        public static string StopString
        {
            get { return Admin.Properties.Resources.StatusControl_Stop; }
        }

        public static string StartString
        {
            get { return Admin.Properties.Resources.StatusControl_Start; }
        }

        public static string RestartString
        {
            get { return Admin.Properties.Resources.StatusControl_Restart; }
        }

        public int UpgradeProgress
        {
            get { return Property(() => UpgradeProgress); }
            set { Property(() => UpgradeProgress, value); }
        }

        public bool IsBackingUpDatabase
        {
            get { return Property(() => IsBackingUpDatabase); }
            set { Property(() => IsBackingUpDatabase, value); }
        }

        public Visibility IsDisplayingUpgradeStatus
        {
            get { return Property(() => IsDisplayingUpgradeStatus); }
            set { Property(() => IsDisplayingUpgradeStatus, value); }
        }

        public Visibility IsDisplayingProgress
        {
            get { return Property(() => IsDisplayingProgress); }
            set { Property(() => IsDisplayingProgress, value); }
        }
        #endregion
        internal void UpdateUpgradeStatus()
        {
            // Backing up is checked first, so if both IsBackingUp and IsUpgrading are true the
            // backup message wins and the upgrade progress is not updated.
            UpgradeStatus upgradeStatus = serviceStatus.CurrentUpgradeStatus;
            if (upgradeStatus.IsBackingUp)
            {
                StatusText = Admin.Properties.Resources.NotifyIcon_ToolTip_DatabaseBackup;
                IsBackingUpDatabase = true;
                IsDisplayingUpgradeStatus = Visibility.Visible;
                // Hidden rather than Collapsed keeps the progress area's space in the layout while
                // only the backup text shows.
                IsDisplayingProgress = Visibility.Hidden;
            }
            else if (upgradeStatus.IsUpgrading)
            {
                IsBackingUpDatabase = false;
                // UpgradeProgress is refreshed only in this branch; in the other cases it keeps
                // its last value while its display is hidden.
                UpgradeProgress = upgradeStatus.FakeProgress;
                // Status_Upgrade is formatted with the current phase and the phase count as its
                // two arguments, for example phase 2 and a count of 5.
                StatusText = string.Format(CultureInfo.CurrentCulture, Admin.Properties.Resources.Status_Upgrade, upgradeStatus.Phase, upgradeStatus.PhaseCount);
                IsDisplayingUpgradeStatus = Visibility.Visible;
                IsDisplayingProgress = Visibility.Visible;
            }
            else
            {
                UpdateStatus();
            }
        }

        internal void UpdateStatus()
        {
            // Clears the backup and upgrade displays first, so leaving an upgrade always hides
            // them even if the status text stays the same.
            IsBackingUpDatabase = false;
            IsDisplayingUpgradeStatus = Visibility.Hidden;
            IsDisplayingProgress = Visibility.Hidden;

            // Each of the seven ServiceControllerStatus members has a case; with no default, any
            // other value leaves StatusText as it was.
            switch (serviceStatus.CurrentStatus)
            {
                case ServiceControllerStatus.ContinuePending:
                    StatusText = Admin.Properties.Resources.Status_ContinuePending;
                    break;
                case ServiceControllerStatus.PausePending:
                    StatusText = Admin.Properties.Resources.Status_PausePending;
                    break;
                case ServiceControllerStatus.Paused:
                    StatusText = Admin.Properties.Resources.Status_Paused;
                    break;
                case ServiceControllerStatus.Running:
                    StatusText = Admin.Properties.Resources.Status_Running;
                    break;
                case ServiceControllerStatus.StartPending:
                    StatusText = Admin.Properties.Resources.Status_StartPending;
                    break;
                case ServiceControllerStatus.StopPending:
                    StatusText = Admin.Properties.Resources.Status_StopPending;
                    break;
                case ServiceControllerStatus.Stopped:
                    StatusText = Admin.Properties.Resources.Status_Stopped;
                    break;
            }
        }

        private void CreateCommands()
        {
            StartServiceCommand = startServiceCommandProvider(this);
            StopServiceCommand = stopServiceCommandProvider(this);
            RestartServiceCommand = restartServiceCommandProvider(this);
        }

        private void HandleStatusChanged(object sender, EventArgs e)
        {
            // Goes straight to UpdateStatus rather than UpdateUpgradeStatus, so a service state
            // change hides the upgrade display regardless of CurrentUpgradeStatus until the next
            // UpgradeStatusChanged.
            UpdateStatus();
            // Asks WPF to re-query CanExecute on all commands, so the start, stop and restart
            // commands re-evaluate whether they are available after the service state changes.
            CommandManager.InvalidateRequerySuggested();
        }

        private void HandleUpgradeStatusChanged(object sender, EventArgs e)
        {
            // Unlike the status handler, this does not ask WPF to re-query the commands.
            UpdateUpgradeStatus();
        }
    }
}
