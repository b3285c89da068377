/*
 * View model for the main tab. It takes child view models from the container (tab navigation,
 * connection status, reconnection and notification counter) and builds the workspace panel and
 * server selection control through factory delegates. The workspace panel height is read from and
 * written to the general user settings. On load it fills the tab strip only if it is empty. It
 * reopens the tabs saved in the tab user settings when remembering is on and the list is
 * non-empty. Otherwise it opens device management, configuration, logs and hotkeys into the
 * navigation's tab group.
 */
using System.Windows;
using Telvonex.UI.Mvvm;
using CA.Core.FeatureToggling;
using Client.Application.Alarms;
using Client.Application.Settings;
using Client.Application.StatusBar;
using Client.Application.Workspace.AlarmsAndTasks;
using Client.Common.Reconnection;
using Client.Common.UI.Controls.ServerSelection;
using Client.Tabs.Settings;
using System;
using System.Collections.Generic;
using System.Linq;
using Telvonex.Core.DependencyInjection;

namespace Client.Tabs.Main
{
    [AcmOnly]
    public class AcmMainTabViewModel : ViewModelBase, IMainTabViewModel
    {
        /// <summary>
        /// Supplies both the saved tab list and the IsRememberingLastUsedTabs flag read in
        /// OnLoaded.
        /// </summary>
        private readonly ITabUserSettings tabUserSettings;
        private readonly IOpenTabService openTabService;
        private readonly IGeneralUserSettings generalUserSettings;

        public AcmMainTabViewModel(
            ITabUserSettings tabUserSettings,
            IOpenTabService openTabService,
            IWorkspacePanelSettings workspacePanelSettings,
            Func<WorkspacePanelParameters, IWorkspacePanelViewModel> workspacePanelProvider,
            INotificationCounterControlViewModel notificationCounterControlViewModel,
            IGeneralUserSettings generalUserSettings,
            ITabNavigationViewModel tabNavigationViewModel,
            IConnectionStatusViewModel connectionStatusViewModel,
            IReconnectionControlViewModel reconnectionControlViewModel,
            Func<ServerSelectionControlParameters, IMainServerSelectionControlViewModel> provider
            )
        {
            this.tabUserSettings = tabUserSettings;
            this.openTabService = openTabService;
            this.generalUserSettings = generalUserSettings;
            TabNavigationViewModel = tabNavigationViewModel;
            ConnectionStatusViewModel = connectionStatusViewModel;
            ReconnectionControlViewModel = reconnectionControlViewModel;
            NotificationCounterControlViewModel = notificationCounterControlViewModel;

            // The panel is not injected directly; the factory receives parameters that wrap the
            // panel settings.
            WorkspacePanelViewModel = workspacePanelProvider(new WorkspacePanelParameters(workspacePanelSettings));
            TabNavigationViewModel.IsMainTabNavigation = true;
            // The server selection control is created with default(ServerId) and the flags false
            // and true, rather than with a concrete server.
            MainServerSelectionControlViewModel = provider(new ServerSelectionControlParameters(default(global::Telvonex.ClientCommunication.Servers.ServerId), false, true));
        }

        /// <summary>
        /// Ever since AcsCore and Acm removed the management tab, we have decided to hijack the property that is used for this and store the value of the newly introduced Workspace panel.
        /// Property names will remain though as their names are wrongfully named and would cause a crash in MVVM.
        /// </summary>
        public GridLength WorkspacePanelControlHeight
        {
            // Reads from the settings object rather than the base property store, so the persisted
            // setting is always what bindings receive.
            get { return generalUserSettings.BottomContentHeight; }
            set
            {
                generalUserSettings.BottomContentHeight = value;
                // base.Set runs after the settings write, so by the time the change is raised the
                // getter already returns the new value.
                base.Set(value);
            }
        }

        public IMainServerSelectionControlViewModel MainServerSelectionControlViewModel
        {
            get { return base.Get<IMainServerSelectionControlViewModel>(); }
            set { base.Set(value); }
        }

        public INotificationCounterControlViewModel NotificationCounterControlViewModel
        {
            get { return base.Get<INotificationCounterControlViewModel>(); }
            set { base.Set(value); }
        }

        public IWorkspacePanelViewModel WorkspacePanelViewModel
        { 
            get { return Get<IWorkspacePanelViewModel>(); }
            set { Set(value); } 
        }

        public ITabNavigationViewModel TabNavigationViewModel
        {
            get { return base.Get<ITabNavigationViewModel>(); }
            set { base.Set(value); }
        }

        public IConnectionStatusViewModel ConnectionStatusViewModel
        {
            get { return Get<IConnectionStatusViewModel>(); }
            set { Set(value); }
        }

        public IReconnectionControlViewModel ReconnectionControlViewModel
        {
            get { return Get<IReconnectionControlViewModel>(); }
            set { Set(value); }
        }

        public override void OnLoaded()
        {
            base.OnLoaded();
            // Guard for a repeat load: if the navigation already holds tabs, nothing is reopened
            // or duplicated.
            if (TabNavigationViewModel.Tabs.Any())
            {
                return;
            }

            IList<TabInfo> lastOpenTabs;
            // Synchronize to safe object on diffrent thread
            lock (tabUserSettings.LastOpenTabs)
            {
                // ToList copies the saved tabs while the lock is held. The loop below then works
                // on this snapshot without holding the lock during each OpenTab call.
                lastOpenTabs = tabUserSettings.LastOpenTabs.ToList();
            }

            // Both conditions must hold. With remembering on but nothing saved, the defaults below
            // are opened instead.
            if (tabUserSettings.IsRememberingLastUsedTabs && lastOpenTabs.Any())
            {
                foreach (TabInfo tab in lastOpenTabs)
                {
                    // With AcmOpenTabService, a saved tab the user lacks permission for is skipped
                    // silently, so fewer tabs than saved may be restored.
                    openTabService.OpenTab(tab);
                }
            }
            else
            {
                // Each of these calls selects an existing tab of that kind instead of adding a
                // second one, and otherwise adds a selected tab to the given group.
                openTabService.OpenDeviceManagement(TabNavigationViewModel.TabGroupId);
                openTabService.OpenConfiguration(TabNavigationViewModel.TabGroupId);
                openTabService.OpenLogs(TabNavigationViewModel.TabGroupId);
                openTabService.OpenHotkeys(TabNavigationViewModel.TabGroupId);
            }
        }
    }
}
