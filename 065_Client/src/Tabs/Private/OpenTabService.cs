/*
 * Opens the client's tabs: OpenTab maps a hotkey name to a per-kind open method, and each open
 * method places a tab view model in a tab group through ITabService. Configuration, alarm log,
 * audit log, event log and hotkey tabs use find-or-add: if tabService.Tabs already holds a tab of
 * that type, it is selected instead of a new one being built. Navigation tabs are always created
 * anew, optionally seeded with a layout item or a camera. OpenTabInScreen routes a tab to the
 * group of the window on a requested screen, creating and showing a new monitor window when none
 * matches.
 */
using System;
using System.Linq;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Contracts;
using Client.Common.Cameras.Data;
using Client.Configuration.Tab;
using Client.Logs.AlarmLogTab;
using Client.Logs.EventLogTab;
using Client.Logs.AuditLogTab;
using Client.Tabs.Monitor;
using Client.Views.Navigation;
using Client.LiveView.WorkspaceLiveView.Monitor;
using Client.LiveView.Views.Data;
using Client.Application.Hotkey.HotkeyTab;
using Client.Application.Hotkey.Settings;

namespace Client.Tabs.Private
{
    [SingleInstance]
    internal class OpenTabService : IOpenTabService
    {
        /// <summary>
        /// Each provider is invoked only on the path that adds a new tab, so when a single-instance
        /// tab is already open no new view model is built.
        /// </summary>
        private readonly Func<ConfigurationTabViewModel> configurationTabProvider;
        /// <summary>
        /// Supplies AlarmLogTabViewModel instances; OpenAlarmLogs is its caller.
        /// </summary>
        private readonly Func<AlarmLogTabViewModel> logTabProvider;
        private readonly Func<AuditLogTabViewModel> auditLogTabProvider;
        private readonly Func<EventLogTabViewModel> eventLogTabProvider;
        /// <summary>
        /// Builds a TabWindowModel for a given Screen. OpenTabInScreen calls it only when no
        /// monitor matches the screen and the screen is not the one holding the application window.
        /// </summary>
        private readonly Func<Screen, TabWindowModel> tabWindowModelProvider;
        /// <summary>
        /// Shared by OpenViews, OpenViewInScreen and OpenCameraInScreen; every call to any of them
        /// builds a fresh navigation tab from it.
        /// </summary>
        private readonly Func<NavigationTabViewModel> navigationTabViewProvider;
        private readonly Func<HotkeyTabViewModel> hotkeyTabViewProvider;
        private readonly ITabService tabService;
        private readonly IScreenService screenService;
        private readonly IMonitorService monitorService;
        
        public OpenTabService(
            Func<ConfigurationTabViewModel> configurationTabProvider,
            Func<AlarmLogTabViewModel> logTabProvider,
            Func<AuditLogTabViewModel> auditLogTabProvider,
            Func<EventLogTabViewModel> eventLogTabProvider,
            Func<NavigationTabViewModel> navigationTabViewProvider,
            Func<Screen, TabWindowModel> tabWindowModelProvider,
            Func<HotkeyTabViewModel> hotkeyTabViewProvider,
            ITabService tabService,
            IScreenService screenService,
            IMonitorService monitorService)
        {
            this.configurationTabProvider = configurationTabProvider;
            this.logTabProvider = logTabProvider;
            this.auditLogTabProvider = auditLogTabProvider;
            this.eventLogTabProvider = eventLogTabProvider;
            this.tabWindowModelProvider = tabWindowModelProvider;
            this.navigationTabViewProvider = navigationTabViewProvider;
            this.hotkeyTabViewProvider = hotkeyTabViewProvider;
            this.tabService = tabService;
            this.screenService = screenService;
            this.monitorService = monitorService;
        }

        /// <summary>
        /// Passes the target group through unchanged to the matching open method; any HotkeyName
        /// value without a case here throws ArgumentOutOfRangeException rather than being ignored.
        /// </summary>
        public void OpenTab(Guid tabGroupId, HotkeyName name)
        {
            switch (name)
            {
                case HotkeyName.OpenViews:
                    this.OpenViews(tabGroupId);
                    break;
                case HotkeyName.OpenAlarms:
                    this.OpenAlarmLogs(tabGroupId);
                    break;
                    case HotkeyName.OpenAudits:
                    this.OpenAuditLogs(tabGroupId);
                    break;
                case HotkeyName.OpenEvents:
                    this.OpenEventLogs(tabGroupId);
                    break;
                case HotkeyName.OpenConfiguration:
                    this.OpenConfiguration(tabGroupId);
                    break;
                case HotkeyName.OpenHotkey:
                    this.OpenHotkeys(tabGroupId);
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(name), name, null);
            }
        }

        public void OpenConfiguration(Guid tabGroupId)
        {
            // tabGroupId plays no part in the search: an existing configuration tab is selected
            // wherever tabService.Tabs finds it, and tabGroupId is used only when a new tab is
            // added.
            var existingTab = this.tabService.Tabs.FirstOrDefault(t => t is ConfigurationTabViewModel);

            if (existingTab != null)
            {
                // Returning here skips the provider, so this call never builds a second
                // configuration tab while one is listed.
                this.tabService.RequestSelection(existingTab);
                return;
            }
            var newTab = this.configurationTabProvider.Invoke();
           
            this.tabService.AddTab(newTab,tabGroupId);
        }

        public void OpenAlarmLogs(Guid tabGroupId)
        {
            // Same find-or-add pattern as OpenConfiguration, keyed on AlarmLogTabViewModel.
            var existingTab = this.tabService.Tabs.FirstOrDefault(t => t is AlarmLogTabViewModel);

            if (existingTab != null)
            {
                this.tabService.RequestSelection(existingTab);
                return;
            }
            var newTab = this.logTabProvider.Invoke();

            this.tabService.AddTab(newTab, tabGroupId);
        }

        public void OpenAuditLogs(Guid tabGroupId)
        {
            // Same find-or-add pattern, keyed on AuditLogTabViewModel.
            var existingTab = this.tabService.Tabs.FirstOrDefault(t => t is AuditLogTabViewModel);

            if (existingTab != null)
            {
                this.tabService.RequestSelection(existingTab);
                return;
            }
            var newTab = this.auditLogTabProvider.Invoke();

            this.tabService.AddTab(newTab, tabGroupId);
        }

        public void OpenEventLogs(Guid tabGroupId)
        {
            // Same find-or-add pattern, keyed on EventLogTabViewModel.
            var existingTab = this.tabService.Tabs.FirstOrDefault(t => t is EventLogTabViewModel);

            if (existingTab != null)
            {
                this.tabService.RequestSelection(existingTab);
                return;
            }
            var newTab = this.eventLogTabProvider.Invoke();

            this.tabService.AddTab(newTab, tabGroupId);
        }

        public void OpenViews(Guid tabGroupId)
        {
            // No existing-tab lookup here, so repeated calls add several navigation tabs to the
            // group.
            var newTab = this.navigationTabViewProvider.Invoke();

            this.tabService.AddTab(newTab,tabGroupId);
        }

        public void OpenHotkeys(Guid tabGroupId)
        {
            // Same find-or-add pattern, keyed on HotkeyTabViewModel.
            var existingTab = this.tabService.Tabs.FirstOrDefault(t => t is HotkeyTabViewModel);

            if (existingTab != null)
            {
                this.tabService.RequestSelection(existingTab);
                return;
            }
            var newTab = this.hotkeyTabViewProvider.Invoke();

            this.tabService.AddTab(newTab, tabGroupId);
        }

        public void OpenViewInScreen(Screen screen, LayoutItem item)
        {
            Parameter.RequiresNotNull(screen);
            Parameter.RequiresNotNull(item);

            // The layout item is set before the tab is handed to OpenTabInScreen, so it is already
            // in place when the tab is added to a group.
            var newTab = this.navigationTabViewProvider.Invoke();
            newTab.InitialLayoutItem = item;
            this.OpenTabInScreen(screen, newTab);
        }

        public void OpenCameraInScreen(Screen screen, CameraModel camera)
        {
            Parameter.RequiresNotNull(screen);
            Parameter.RequiresNotNull(camera);

            // Same as OpenViewInScreen, but the new tab is seeded with a camera instead of a
            // layout item.
            var newTab = this.navigationTabViewProvider.Invoke();
            newTab.InitialCamera = camera;
            this.OpenTabInScreen(screen, newTab);
        }

        public void OpenTabInScreen(Screen screen, ITabViewModel newTab)
        {
            // Screens are matched by DeviceName, not by reference, so a separately obtained Screen
            // object for the same device still finds its monitor.
            var existingMonitor = this.monitorService.Monitors.FirstOrDefault(m => m.Screen.DeviceName == screen.DeviceName);
            var applicationScreen = this.screenService.FromApplicationWindow();

            // Priority order: an existing monitor window on the screen wins, then the screen
            // holding the application window uses the main group, and otherwise a new monitor
            // window is made. Example: with the app on screen A and no monitor on B, a request for
            // B takes the last branch.
            if (existingMonitor != null)
            {
                this.tabService.AddTab(newTab, existingMonitor.TabNavigationViewModel.TabGroupId);
            }
            else if (screen.DeviceName == applicationScreen.DeviceName)
            {
                this.tabService.AddTab(newTab, this.tabService.MainTabGroupId);
            }
            else
            {
                // The tab is added to the new window's group before ShowMonitor is called, so the
                // window is shown with the tab already in its group.
                var newMonitor = this.tabWindowModelProvider.Invoke(screen);
                this.tabService.AddTab(newTab, newMonitor.TabNavigationViewModel.TabGroupId);
                this.monitorService.ShowMonitor(newMonitor);
            }
        }
    }
}
