/*
 * View model for a panel that shows and controls two Windows services, the ACS service and the
 * database service. The constructor subscribes to each service's status, upgrade-status and
 * command-in-progress events, builds six commands from factory delegates, initialises both status
 * sources and then sets the first texts. Status and command events go through UpdateStatus, which
 * recomputes six enable flags and two status lines. Upgrade events go through UpdateUpgradeStatus,
 * which shows ACS upgrade progress while backing up or upgrading and otherwise falls back to
 * UpdateStatus. Each service's buttons depend on its own command's CanExecute and on the other
 * service's state.
 */
namespace ServiceControl.UI.Status
{
    using Telvonex.UI.Mvvm;
    using CA.Core.Properties;
    using Commands;
    using Components.StatusReceiving;
    using ServiceControl.Process;
    using System;
    using System.ServiceProcess;
    using System.Windows;
    using System.Windows.Input;
    using WindowsClientApi.Common;

    public class StatusControlViewModel : ViewModelBase, IStatusControlViewModel
    {
        private readonly Process.IAcsServiceStatus acsServiceStatus;

        private readonly IAcsServiceCommands acsServiceCommands;

        /// <summary>
        /// Each factory delegate is invoked once, in CreateCommands, and the resulting command is
        /// kept for the view model's lifetime.
        /// </summary>
        private readonly Func<StartAcsServiceCommand> startAcsServiceCommandProvider;

        private readonly Func<StopAcsServiceCommand> stopAcsServiceCommandProvider;

        private readonly Func<RestartAcsServiceCommand> restartAcsServiceCommandProvider;

        private readonly IDatabaseServiceStatus databaseServiceStatus;

        private readonly IDatabaseServiceCommands databaseServiceCommands;

        private readonly Func<StartDatabaseServiceCommand> startDatabaseServiceCommandProvider;

        private readonly Func<StopDatabaseServiceCommand> stopDatabaseServiceCommandProvider;

        private readonly Func<RestartDatabaseServiceCommand> restartDatabaseServiceCommandProvider;

        public StatusControlViewModel(
            IAcsServiceStatus acsServiceStatus,
            IAcsServiceCommands acsServiceCommands,
            Func<StartAcsServiceCommand> startAcsServiceCommandProvider,
            Func<StopAcsServiceCommand> stopAcsServiceCommandProvider,
            Func<RestartAcsServiceCommand> restartAcsServiceCommandProvider,
            IDatabaseServiceStatus databaseServiceStatus,
            IDatabaseServiceCommands databaseServiceCommands,
            Func<StartDatabaseServiceCommand> startDatabaseServiceCommandProvider,
            Func<StopDatabaseServiceCommand> stopDatabaseServiceCommandProvider,
            Func<RestartDatabaseServiceCommand> restartDatabaseServiceCommandProvider)
        {
            this.acsServiceStatus = acsServiceStatus;
            this.acsServiceCommands = acsServiceCommands;
            this.startAcsServiceCommandProvider = startAcsServiceCommandProvider;
            this.stopAcsServiceCommandProvider = stopAcsServiceCommandProvider;
            this.restartAcsServiceCommandProvider = restartAcsServiceCommandProvider;
            this.databaseServiceStatus = databaseServiceStatus;
            this.databaseServiceCommands = databaseServiceCommands;
            this.startDatabaseServiceCommandProvider = startDatabaseServiceCommandProvider;
            this.stopDatabaseServiceCommandProvider = stopDatabaseServiceCommandProvider;
            this.restartDatabaseServiceCommandProvider = restartDatabaseServiceCommandProvider;

            // One handler serves both services' command-in-progress events, because either change
            // can alter both status lines and the cross-service enable flags.
            acsServiceCommands.IsCommandInProgressChanged += new EventHandler(this.HandleCommandInProgressChanged);
            acsServiceStatus.StatusChanged += new EventHandler(this.HandleStatusChanged);
            acsServiceStatus.UpgradeStatusChanged += new EventHandler<UpgradeStatusEventArgs>(this.HandleUpgradeStatusChanged);
            databaseServiceCommands.IsCommandInProgressChanged += new EventHandler(this.HandleCommandInProgressChanged);
            databaseServiceStatus.StatusChanged += new EventHandler(this.HandleStatusChanged);
            databaseServiceStatus.UpgradeStatusChanged += new EventHandler<UpgradeStatusEventArgs>(this.HandleUpgradeStatusChanged);

            // Commands must exist before Initialize runs: if Initialize raises StatusChanged,
            // UpdateButtonsEnabledState calls CanExecute on these properties and would fail on
            // null.
            this.CreateCommands();

            acsServiceStatus.Initialize();
            databaseServiceStatus.Initialize();

            // This sets the initial ACS line to upgrade progress if an upgrade is underway;
            // otherwise it runs UpdateStatus to fill both lines and all flags.
            this.UpdateUpgradeStatus();
        }

        /// <summary>
        /// Static label texts read from resources on each access, for binding button captions.
        /// </summary>
        public static string StopString => Properties.Resources.StatusControl_Stop;

        public static string StartString => Properties.Resources.StatusControl_Start;

        public static string RestartString => Properties.Resources.StatusControl_Restart;

        public ICommand StartAcsServiceCommand
        {
            get; private set;
        }

        public ICommand StopAcsServiceCommand
        {
            get; private set;
        }

        public ICommand RestartAcsServiceCommand
        {
            get; private set;
        }

        public ICommand StartDatabaseServiceCommand
        {
            get; private set;
        }

        public ICommand StopDatabaseServiceCommand
        {
            get; private set;
        }

        public ICommand RestartDatabaseServiceCommand
        {
            get; private set;
        }

        /// <summary>
        /// These enable flags are recomputed together in UpdateButtonsEnabledState; nothing else in
        /// this class sets them.
        /// </summary>
        public bool CanStartAcsService
        {
            get => Get<bool>();
            set => Set(value);
        }

        public bool CanStopAcsService
        {
            get => Get<bool>();
            set => Set(value);
        }

        public bool CanRestartAcsService
        {
            get => Get<bool>();
            set => Set(value);
        }

        public bool CanStartDatabaseService
        {
            get => Get<bool>();
            set => Set(value);
        }

        public bool CanStopDatabaseService
        {
            get => Get<bool>();
            set => Set(value);
        }

        public bool CanRestartDatabaseService
        {
            get => Get<bool>();
            set => Set(value);
        }

        /// <summary>
        /// Upgrade progress also writes to this line, and the next UpdateStatus replaces that text
        /// with the plain service state.
        /// </summary>
        public string AcsServiceStatusText
        {
            get => Property(() => AcsServiceStatusText);
            set => Property(() => AcsServiceStatusText, value);
        }

        public string DatabaseServiceStatusText
        {
            get => Property(() => DatabaseServiceStatusText);
            set => Property(() => DatabaseServiceStatusText, value);
        }

        /// <summary>
        /// Only the ACS status source's upgrade state is read, even when the database service
        /// raised the event. Entity Framework upgrades need name, current and total migration;
        /// others need name plus from, to and target versions, and any missing piece shows the
        /// preparing text. For example, name "Main", migration 3 of 7 formats the
        /// applying-migration text with "main", 3 and 7. While backing up or upgrading,
        /// UpdateStatus is not called, so flags and the database line keep their last values.
        /// </summary>
        internal void UpdateUpgradeStatus()
        {
            var status = this.acsServiceStatus.CurrentUpgradeStatus;

            if (status.Mode == UpgradeMode.BackingUp)
            {
                this.AcsServiceStatusText = Properties.Resources.Status_Upgrading_BackingUpDatabases;
            }
            else if (status.Mode == UpgradeMode.Upgrading)
            {
                // The name is lowercased invariantly for display; a null name stays null and
                // selects the preparing text below.
                var databaseName = status.DatabaseName?.ToString().ToLowerInvariant();
                // Only IsEntityFramework equal to true takes the migration branch; false or null
                // use the version branch.
                this.AcsServiceStatusText = status.IsEntityFramework == true
                    ? databaseName == null || status.MigrationCurrent == null || status.MigrationTotal == null
                        ? Properties.Resources.Status_Upgrading_Preparing
                        : Properties.Resources.Status_Upgrading_ApplyingMigration.FormatUI(
                            databaseName,
                            status.MigrationCurrent,
                            status.MigrationTotal)
                    : databaseName == null || status.FromVersion == null || status.ToVersion == null || status.TargetVersion == null
                        ? Properties.Resources.Status_Upgrading_Preparing
                        : Properties.Resources.Status_Upgrading_Versions.FormatUI(
                            databaseName,
                            status.FromVersion,
                            status.ToVersion,
                            status.TargetVersion);
            }
            else
            {
                this.UpdateStatus();
            }
        }

        /// <summary>
        /// Flags are refreshed before the texts, and both lines are always rewritten, replacing any
        /// upgrade progress text on the ACS line.
        /// </summary>
        internal void UpdateStatus()
        {
            this.UpdateButtonsEnabledState();
            this.AcsServiceStatusText = this.GetStatusText(this.acsServiceStatus, this.acsServiceCommands);
            this.DatabaseServiceStatusText = this.GetStatusText(this.databaseServiceStatus, this.databaseServiceCommands);
        }

        /// <summary>
        /// A stopped service with a command in progress is shown as start pending, and a running
        /// one as stop pending, because a pending command is expected to move it out of its current
        /// state. States not listed here give null.
        /// </summary>
        private string GetStatusText(IServiceStatus serviceStatusToUpdate, IServiceCommands relatedServiceCommands)
        {
            switch (serviceStatusToUpdate.CurrentStatus)
            {
                case ServiceControllerStatus.Stopped:
                    return relatedServiceCommands.IsCommandInProgress ? Properties.Resources.Status_StartPending : Properties.Resources.Status_Stopped;
                case ServiceControllerStatus.Running:
                    return relatedServiceCommands.IsCommandInProgress ? Properties.Resources.Status_StopPending : Properties.Resources.Status_Running;
                case ServiceControllerStatus.ContinuePending:
                    return Properties.Resources.Status_ContinuePending;
                case ServiceControllerStatus.PausePending:
                    return Properties.Resources.Status_PausePending;
                case ServiceControllerStatus.Paused:
                    return Properties.Resources.Status_Paused;
                case ServiceControllerStatus.StartPending:
                    return Properties.Resources.Status_StartPending;
                case ServiceControllerStatus.StopPending:
                    return Properties.Resources.Status_StopPending;
                default:
                    return null;
            }
        }

        private void CreateCommands()
        {
            this.StartAcsServiceCommand = this.startAcsServiceCommandProvider();
            this.StopAcsServiceCommand = this.stopAcsServiceCommandProvider();
            this.RestartAcsServiceCommand = this.restartAcsServiceCommandProvider();
            this.StartDatabaseServiceCommand = this.startDatabaseServiceCommandProvider();
            this.StopDatabaseServiceCommand = this.stopDatabaseServiceCommandProvider();
            this.RestartDatabaseServiceCommand = this.restartDatabaseServiceCommandProvider();
        }

        private void HandleStatusChanged(object sender, EventArgs e)
        {
            this.UpdateStatus();
            // Service state changes don't notify WPF by themselves, so this asks WPF to re-query
            // CanExecute on bound commands. Command-in-progress changes only update the flags and
            // texts.
            CommandManager.InvalidateRequerySuggested();
        }

        private void HandleUpgradeStatusChanged(object sender, EventArgs e)
        {
            this.UpdateUpgradeStatus();
        }

        private void HandleCommandInProgressChanged(object sender, EventArgs e)
        {
            this.UpdateStatus();
        }

        /// <summary>
        /// The dependency is crossed: database buttons are gated on the ACS service, and ACS
        /// buttons on the database service.
        /// </summary>
        private void UpdateButtonsEnabledState()
        {
            this.CanStartDatabaseService = CanServiceCommandExecute(this.StartDatabaseServiceCommand, this.acsServiceStatus, this.acsServiceCommands);
            this.CanRestartDatabaseService = CanServiceCommandExecute(this.RestartDatabaseServiceCommand, this.acsServiceStatus, this.acsServiceCommands);
            this.CanStopDatabaseService = CanServiceCommandExecute(this.StopDatabaseServiceCommand, this.acsServiceStatus, this.acsServiceCommands);

            this.CanStartAcsService = CanServiceCommandExecute(this.StartAcsServiceCommand, this.databaseServiceStatus, this.databaseServiceCommands);
            this.CanRestartAcsService = CanServiceCommandExecute(this.RestartAcsServiceCommand, this.databaseServiceStatus, this.databaseServiceCommands);
            this.CanStopAcsService = CanServiceCommandExecute(this.StopAcsServiceCommand, this.databaseServiceStatus, this.databaseServiceCommands);
        }

        /// <summary>
        /// A flag is true only when the command can execute, the other service is neither
        /// StartPending nor StopPending, and no command is in progress on it. For example, a
        /// database service in StartPending disables all three ACS flags.
        /// </summary>
        private static bool CanServiceCommandExecute(
            ICommand command,
            IServiceStatus dependentServiceStatus,
            IServiceCommands dependentServiceCommands)
        {
            var isEnabled = command.CanExecute(null);

            if (isEnabled)
            {
                isEnabled = dependentServiceStatus.CurrentStatus != ServiceControllerStatus.StopPending &&
                            dependentServiceStatus.CurrentStatus != ServiceControllerStatus.StartPending;
            }

            return isEnabled && !dependentServiceCommands.IsCommandInProgress;
        }
    }
}
