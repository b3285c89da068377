/*
 * Drives the upgrade notification popup from the service status source. After Start, the service
 * subscribes to two events: upgrade status changes and service status changes. Each handler
 * marshals its work onto the UI thread. There the current upgrade mode is translated into text and
 * progress on the one shared view model, and the window is opened or closed through
 * IsShowingNotificationWindow. Stop removes the same handlers.
 */
namespace ServiceControl.UI.UpgradeNotification.Private
{
    using System;
    using System.ServiceProcess;
    using Telvonex.Core.DependencyInjection;
    using Telvonex.UI.Mvvm;
    using Telvonex.UI.UIDispatcher;
    using CA.Core.Properties;
    using ServiceControl.Components.StatusReceiving;
    using ServiceControl.Process;
    using ServiceControl.Properties;
    using WindowsClientApi.Common;
    using CA.Core.ServiceControlCommunication.Messages;

    [SingleInstance]
    public class UpgradeNotificationService : IUpgradeNotificationService
    {
        private readonly IAcsServiceStatus acsServiceStatus;
        private readonly IViewService viewService;
        private readonly INotificationWindowViewModel notificationWindowViewModel;
        private readonly IDispatcherService dispatcherService;
        /// <summary>
        /// Records whether the window was requested open; it changes only through the
        /// IsShowingNotificationWindow setter.
        /// </summary>
        private bool isShowingNotificationWindow;

        public UpgradeNotificationService(
            IAcsServiceStatus acsServiceStatus,
            IViewService viewService,
            INotificationWindowViewModel notificationWindowViewModel,
            IDispatcherService dispatcherService)
        {
            this.acsServiceStatus = acsServiceStatus;
            this.viewService = viewService;
            this.notificationWindowViewModel = notificationWindowViewModel;
            this.dispatcherService = dispatcherService;
        }

        public bool IsShowingNotificationWindow
        {
            get => isShowingNotificationWindow;
            set
            {
                // Repeated status updates set the same value many times during an upgrade, and
                // this check keeps them from showing the window again or closing it twice.
                if (isShowingNotificationWindow == value)
                {
                    return;
                }

                isShowingNotificationWindow = value;

                if (value)
                {
                    // The shared view model is passed in, so later progress updates change the
                    // text in the window that is already open.
                    viewService.Show<NotificationWindow>(notificationWindowViewModel);
                }
                else
                {
                    notificationWindowViewModel.Close();
                }
            }
        }

        /// <summary>
        /// Events are only handled between Start and Stop; each call to Start adds another
        /// subscription.
        /// </summary>
        public void Start()
        {
            acsServiceStatus.UpgradeStatusChanged += OnUpgradeStatusChanged;
            acsServiceStatus.StatusChanged += OnStatusChanged;
        }

        public void Stop()
        {
            acsServiceStatus.UpgradeStatusChanged -= OnUpgradeStatusChanged;
            acsServiceStatus.StatusChanged -= OnStatusChanged;
        }

        internal void SetUpgradeProgress(DatabaseName? databaseName, double? progress, int? fromVersion, int? toVersion, int? targetVersion)
        {
            notificationWindowViewModel.Title = GetProgressDialogTitle(databaseName);
            // A missing progress becomes 0, which the view model treats as indeterminate and shows
            // without a percentage.
            notificationWindowViewModel.Progress = progress ?? 0;
            // Version numbers appear only when from, to and target are all present; otherwise a
            // generic working text is shown.
            notificationWindowViewModel.ProgressText = fromVersion.HasValue && toVersion.HasValue && targetVersion.HasValue ?
                Resources.UpgradeStatus_UpgradeProgress.FormatUI(fromVersion, toVersion, targetVersion)
                : Resources.UpgradeStatus_Working;
            notificationWindowViewModel.OperationText = string.Empty;
        }

        internal void SetMigrationProgress(DatabaseName? databaseName, double? progress, int? migrationCurrent, int? migrationTotal, UpgradeOperation? operation, string targetTable)
        {
            notificationWindowViewModel.Title = GetProgressDialogTitle(databaseName);
            notificationWindowViewModel.Progress = progress ?? 0;
            // Shown only when both the current and the total migration counts are present.
            notificationWindowViewModel.ProgressText = migrationCurrent.HasValue && migrationTotal.HasValue ? Resources.UpgradeStatus_MigrationProgress.FormatUI(migrationCurrent, migrationTotal) : string.Empty;
            // For example, "order_items" becomes "order__items".
            targetTable = targetTable?.Replace("_", "__", StringComparison.Ordinal); // WPF hides __ as _
            // Needs both an operation and a table name. An operation value outside the known list
            // makes GetOperationTextFormat throw.
            notificationWindowViewModel.OperationText = operation.HasValue && targetTable != null ? GetOperationTextFormat(operation.Value).FormatUI(targetTable) : string.Empty;
        }

        internal void SetBackupMessage()
        {
            notificationWindowViewModel.Title = Resources.UpgradeStatus_BackingUpDatabases;
            // A progress of 0 puts the bar into its indeterminate state while backups run.
            notificationWindowViewModel.Progress = 0;
            notificationWindowViewModel.ProgressText = Resources.UpgradeStatus_Working;
            notificationWindowViewModel.OperationText = string.Empty;
        }

        static string GetProgressDialogTitle(DatabaseName? databaseName)
        {
            // With no database name the title reads as preparing. Otherwise the name's ToString
            // text is lowercased with the invariant culture.
            return databaseName == null ? Resources.UpgradeStatus_PreparingUpgrade : Resources.UpgradeStatus_UpgradingDatabase.FormatUI(databaseName.ToString().ToLowerInvariant());
        }

        private static string GetOperationTextFormat(UpgradeOperation operation)
        {
            // Any operation value not listed below throws ArgumentOutOfRangeException.
            return operation switch
            {
                UpgradeOperation.CreateTable => Resources.UpgradeStatus_CreateTableOperation,
                UpgradeOperation.DropTable => Resources.UpgradeStatus_DropTableOperation,
                UpgradeOperation.AlterTable => Resources.UpgradeStatus_AlterTableOperation,
                UpgradeOperation.Insert => Resources.UpgradeStatus_InsertOperation,
                UpgradeOperation.Delete => Resources.UpgradeStatus_DeleteOperation,
                UpgradeOperation.Update => Resources.UpgradeStatus_UpdateOperation,
                _ => throw new ArgumentOutOfRangeException(nameof(operation), operation, null)
            };
        }

        void OnStatusChanged(object sender, EventArgs e)
        {
            // The window and the view model are touched only through the UI dispatcher, and the
            // returned result is discarded.
            _ = dispatcherService.BeginDispatchOnUIThread(() =>
            {
                // Only a switch to Stopped closes the window; every other status leaves it as it
                // is.
                if (acsServiceStatus.CurrentStatus == ServiceControllerStatus.Stopped)
                {
                    IsShowingNotificationWindow = false;
                }
            });
        }

        void OnUpgradeStatusChanged(object sender, UpgradeStatusEventArgs e)
        {
            _ = dispatcherService.BeginDispatchOnUIThread(() =>
            {
                // The current status is read when the dispatched work runs, not from the event
                // arguments, so it reflects the state at that moment.
                var upgradeStatus = acsServiceStatus.CurrentUpgradeStatus;

                // While the service is stopped, the window is closed whatever the upgrade mode is.
                bool shouldOpenDialog = acsServiceStatus.CurrentStatus != ServiceControllerStatus.Stopped;

                if (shouldOpenDialog)
                {
                    switch (upgradeStatus.Mode)
                    {
                        case UpgradeMode.BackingUp:
                            SetBackupMessage();
                            break;

                        case UpgradeMode.Upgrading:
                            // Any value other than true takes the version-based upgrade path.
                            if (upgradeStatus.IsEntityFramework == true)
                            {
                                SetMigrationProgress(upgradeStatus.DatabaseName, upgradeStatus.Progress, upgradeStatus.MigrationCurrent, upgradeStatus.MigrationTotal, upgradeStatus.Operation, upgradeStatus.TargetTable);
                            }
                            else
                            {
                                SetUpgradeProgress(upgradeStatus.DatabaseName, upgradeStatus.Progress, upgradeStatus.FromVersion, upgradeStatus.ToVersion, upgradeStatus.TargetVersion);
                            }
                            break;

                        // These modes close the window. A mode not named in this switch leaves the
                        // window open with its previous text.
                        case UpgradeMode.Begin:
                        case UpgradeMode.Done:
                        case UpgradeMode.DatabaseInitializationFailed:
                        case UpgradeMode.DatabaseUpgradeUnsupported:
                            shouldOpenDialog = false;
                            break;
                    }
                }

                // Applied once per event; the setter ignores a value equal to the current one.
                IsShowingNotificationWindow = shouldOpenDialog;
            });
        }
    }
}
