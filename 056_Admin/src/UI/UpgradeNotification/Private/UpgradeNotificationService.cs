/*
 * Drives the upgrade notification popup from service status events. Start subscribes to the status
 * and upgrade-status events, and Stop removes both handlers. Each handler queues its work with
 * BeginDispatchOnUIThread, so the status is read on the UI thread when that work runs, not when
 * the event fired. The upgrade handler shows the popup while the service is not stopped and an
 * upgrade mode is active, then fills the shared view model's title, progress and text for that
 * mode. All showing and hiding goes through IsShowingNotificationWindow.
 */
using System;
using System.Globalization;
using System.ServiceProcess;
using Admin.Components.StatusReceiving;
using Admin.Process;
using Telvonex.Core.DependencyInjection;
using Telvonex.UI.Mvvm;
using Telvonex.UI.UIDispatcher;

namespace Admin.UI.UpgradeNotification.Private
{
    [SingleInstance]
    public class UpgradeNotificationService : IUpgradeNotificationService
    {
        private readonly IServiceStatus serviceStatus;
        private readonly IViewService viewService;
        private readonly INotificationWindowViewModel notificationWindowViewModel;
        private readonly IDispatcherService dispatcherService;
        private bool isShowingNotificationWindow;

        public UpgradeNotificationService(IServiceStatus serviceStatus, IViewService viewService, INotificationWindowViewModel notificationWindowViewModel, IDispatcherService dispatcherService)
        {
            this.serviceStatus = serviceStatus;
            this.viewService = viewService;
            this.notificationWindowViewModel = notificationWindowViewModel;
            this.dispatcherService = dispatcherService;
        }

        /// <summary>
        /// The setter ignores a repeated value, so the window is never shown or closed twice in a
        /// row. True shows NotificationWindow with the shared view model; false runs that view
        /// model's close command.
        /// </summary>
        public bool IsShowingNotificationWindow
        {
            get => isShowingNotificationWindow;
            set
            {
                if (isShowingNotificationWindow == value)
                {
                    return;
                }

                isShowingNotificationWindow = value;

                if (value)
                {
                    viewService.Show<NotificationWindow>(notificationWindowViewModel);
                }
                else
                {
                    notificationWindowViewModel.CloseCommand.Execute(null);
                }
            }
        }

        public void Start()
        {
            serviceStatus.UpgradeStatusChanged += OnUpgradeStatusChanged;
            serviceStatus.StatusChanged += OnStatusChanged;
        }

        public void Stop()
        {
            serviceStatus.UpgradeStatusChanged -= OnUpgradeStatusChanged;
            serviceStatus.StatusChanged -= OnStatusChanged;
        }

        /// <summary>
        /// Path for non-Entity-Framework upgrades. The progress goes to the view model unchanged,
        /// and the view model scales it by 100 for the percent text.
        /// </summary>
        internal void SetUpgradeProgress(string upgradingDatabaseName, double progress, int currentDatabaseVersion, int targetDatabaseVersion)
        {
            notificationWindowViewModel.Title = GetProgressDialogTitle(upgradingDatabaseName);
            notificationWindowViewModel.Progress = progress;
            notificationWindowViewModel.ProgressText = string.Format(CultureInfo.CurrentCulture, Properties.Resources.UpgradeNotification_ProgressTextFormat, currentDatabaseVersion, targetDatabaseVersion);
        }

        /// <summary>
        /// Path for Entity Framework upgrades. It uses the same title and progress, but the text
        /// shows migration counts instead of database versions.
        /// </summary>
        internal void SetMigrationProgress(string upgradingDatabaseName, double progress, int migrationProgress, int migrationTotal)
        {
            notificationWindowViewModel.Title = GetProgressDialogTitle(upgradingDatabaseName);
            notificationWindowViewModel.Progress = progress;
            notificationWindowViewModel.ProgressText = string.Format(CultureInfo.CurrentCulture, Properties.Resources.UpgradeNotification_MigrationProgressTextFormat, migrationProgress, migrationTotal);
        }

        /// <summary>
        /// A progress of 0 makes the view model indeterminate, so no percent appears while backing
        /// up.
        /// </summary>
        internal void SetBackupMessage()
        {
            notificationWindowViewModel.Title = Properties.Resources.UpgradeNotificationService_BackingUpDatabase;
            notificationWindowViewModel.Progress = 0d;
            notificationWindowViewModel.ProgressText = Properties.Resources.UpgradeNotification_ProgressTextWorking;
        }

        private static string GetProgressDialogTitle(string upgradingDatabaseName)
        {
            return string.Format(CultureInfo.CurrentCulture, Properties.Resources.UpgradeNotificationService_UpgradingDatabase, upgradingDatabaseName);
        }

        private void OnStatusChanged(object sender, EventArgs e)
        {
            dispatcherService.BeginDispatchOnUIThread(() =>
            {
                // Only a stopped service closes the popup here; other status changes leave it as
                // it is.
                if (serviceStatus.CurrentStatus == ServiceControllerStatus.Stopped)
                {
                    IsShowingNotificationWindow = false;
                }
            });
        }

        private void OnUpgradeStatusChanged(object sender, EventArgs eventArgs)
        {
            dispatcherService.BeginDispatchOnUIThread(() =>
            {
                var upgradeStatus = serviceStatus.CurrentUpgradeStatus;
                var currentStatus = serviceStatus.CurrentStatus;

                // Visibility is decided before the switch. For the two failure modes below, this
                // can open the popup, which the switch then closes, so both modes end hidden.
                IsShowingNotificationWindow = currentStatus != ServiceControllerStatus.Stopped && upgradeStatus.Mode != UpgradeMode.None;

                // Modes with no case, None among them, change no text; None is already hidden by
                // the line above.
                switch (upgradeStatus.Mode)
                {
                    case UpgradeMode.BackingUp:
                        SetBackupMessage();
                        break;
                    case UpgradeMode.Upgrading:
                        if (upgradeStatus.IsEntityFramework)
                        {
                            SetMigrationProgress(upgradeStatus.DatabaseName, upgradeStatus.ProgressPercent, upgradeStatus.MigrationProgress, upgradeStatus.MigrationTotal);
                        }
                        else
                        {
                            SetUpgradeProgress(upgradeStatus.DatabaseName, upgradeStatus.ProgressPercent, upgradeStatus.CurrentDatabaseVersion, upgradeStatus.UpgradeTargetVersion);
                        }
                        break;
                    case UpgradeMode.DatabaseInitializationFailed:
                    case UpgradeMode.DatabaseUpgradeUnsupported:
                        IsShowingNotificationWindow = false;
                        break;
                }
            });
        }
    }
}
