/*
 * Opens tabs for four kinds: logs, hotkeys, device (camera) management and configuration. Live
 * view, recordings, action tabs, views, smart search and screen operations do nothing, or return
 * false or null. Tab view models come from factory delegates and are handed to ITabService. The
 * named Open* methods reuse an already open tab of their kind. OpenTab(TabInfo) checks permissions
 * but always adds a new tab. Permissions come from the cached total permissions for logs and
 * management, while hotkeys and configuration are always allowed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.DependencyInjection;
using CA.Core.FeatureToggling;
using Client.Application.Hotkey.HotkeyTab;
using Client.Application.Hotkey.Settings;
using Client.Application.Workspace;
using Client.Common;
using Client.Common.Cameras.Data;
using Client.Common.UI;
using Client.Configuration.Tab;
using Client.LiveView.Views.Data;
using Client.Logs.LogTab;
using Client.Management.CameraManagementTab;
using Client.Tabs.Settings;

namespace Client.Tabs.Private
{
    [SingleInstance]
    [AcmOnly]
    internal class AcmOpenTabService : IOpenTabService
    {
        private readonly IWorkspacePermissionsCache permissionsCache;
        /// <summary>
        /// Each factory call yields a new view model, which is why the Open* methods search the
        /// open tabs before calling one.
        /// </summary>
        private readonly Func<CameraManagementViewModel> cameraManagementProvider;
        private readonly Func<LogTabViewModel> logTabProvider;
        private readonly Func<HotkeyTabViewModel> hotkeyTabViewProvider;
        private readonly Func<ConfigurationTabViewModel> configurationTabProvider;
        private readonly ITabService tabService;

        public AcmOpenTabService(
            IWorkspacePermissionsCache permissionsCache,
            Func<CameraManagementViewModel> cameraManagementProvider,
            Func<LogTabViewModel> logTabProvider,
            Func<HotkeyTabViewModel> hotkeyTabViewProvider,
            Func<ConfigurationTabViewModel> configurationTabProvider,
            ITabService tabService)
        {
            this.permissionsCache = permissionsCache;
            this.cameraManagementProvider = cameraManagementProvider;
            this.logTabProvider = logTabProvider;
            this.hotkeyTabViewProvider = hotkeyTabViewProvider;
            this.configurationTabProvider = configurationTabProvider;
            this.tabService = tabService;
        }

        /// <summary>
        /// Logs and Management follow the cached total permissions, and Hotkeys and Configuration
        /// are always granted. LiveView, Recordings and any other identifier are denied.
        /// </summary>
        public bool HasPermissionsToAccess(TabIdentifier name)
        {
            switch (name)
            {
                case TabIdentifier.Logs:
                    return permissionsCache.TotalPermissions.CanAccessLogs;
                case TabIdentifier.Hotkeys:
                    //So user can connect new server from menu and not a hotkey that might not be there at the time
                    return true;
                case TabIdentifier.Management:
                    return permissionsCache.TotalPermissions.CanManageCameras;
                case TabIdentifier.Configuration:
                    //So service providers can configure themselves
                    return true;

                case TabIdentifier.LiveView:
                case TabIdentifier.Recordings:
                default:
                    return false;
            }
        }

        public bool HasPermissionsToAccess(HotkeyName name)
        {
            // Delegates to the TabIdentifier overload with the result of ToHotkeyName.
            return HasPermissionsToAccess(name.ToHotkeyName());
        }

        /// <summary>
        /// Routes a hotkey straight to the matching Open* method without a permission check. Any
        /// hotkey other than these four throws ArgumentOutOfRangeException.
        /// </summary>
        public void OpenTab(System.Guid tabGroupId, HotkeyName name)
        {
            switch (name)
            {
                case HotkeyName.OpenLogs:
                    OpenLogs(tabGroupId);
                    break;
                case HotkeyName.OpenHotkey:
                    OpenHotkeys(tabGroupId);
                    break;
                case HotkeyName.OpenDeviceManagement:
                    OpenDeviceManagement(tabGroupId);
                    break;
                case HotkeyName.OpenConfiguration:
                    OpenConfiguration(tabGroupId);
                    break;
                default: throw new ArgumentOutOfRangeException(nameof(name), name, null);
            }
        }

        /// <summary>
        /// Restores a tab from saved TabInfo. A denied identifier returns silently, and LiveView
        /// and Recordings are already rejected by the permission check. This method does not look
        /// for an existing tab, so opening the same info twice adds two tabs. forceToMain is not
        /// read.
        /// </summary>
        public void OpenTab(TabInfo info, bool forceToMain = false)
        {
            if (!HasPermissionsToAccess(info.Identifier))
            {
                return;
            }

            ITabViewModel viewModel;
            switch (info.Identifier)
            {
                case TabIdentifier.LiveView:
                case TabIdentifier.Recordings:
                    return; //Not supported!
                case TabIdentifier.Logs:
                    viewModel = logTabProvider();
                    break;
                case TabIdentifier.Hotkeys:
                    viewModel = hotkeyTabViewProvider();
                    break;
                case TabIdentifier.Management:
                    viewModel = cameraManagementProvider();
                    break;
                case TabIdentifier.Configuration:
                    viewModel = configurationTabProvider();
                    break;
                default: throw new ArgumentOutOfRangeException(nameof(info));
            }

            // Saved state is applied before the tab is added. The tab goes to the default group id
            // and is selected only if info.IsSelected.
            viewModel.ApplyTabInfo(info);
            tabService.AddTab(viewModel, default, info.IsSelected);
        }

        public void OpenConfiguration(System.Guid tabGroupId = default)
        {
            // If a configuration tab is already open, it is selected and no new one is created.
            var tab = tabService.Tabs.FirstOrDefault(t => t is ConfigurationTabViewModel);
            if (tab != null)
            {
                tabService.RequestSelection(tab);
                return;
            }

            tab = configurationTabProvider();
            // A new tab is added to the requested group and selected. A default Guid is passed
            // through unchanged.
            tabService.AddTab(tab, tabGroupId, true);
        }

        public void OpenDeviceManagement(System.Guid tabGroupId = default)
        {
            // Same reuse pattern as OpenConfiguration, keyed on CameraManagementViewModel.
            var tab = tabService.Tabs.FirstOrDefault(t => t is CameraManagementViewModel);
            if (tab != null)
            {
                tabService.RequestSelection(tab);
                return;
            }

            tab = cameraManagementProvider();
            tabService.AddTab(tab, tabGroupId, true);
        }

        public void OpenLogs(System.Guid tabGroupId = default)
        {
            // Same reuse pattern, keyed on LogTabViewModel.
            var tab = tabService.Tabs.FirstOrDefault(t => t is LogTabViewModel);
            if (tab != null)
            {
                tabService.RequestSelection(tab);
                return;
            }

            tab = logTabProvider();
            tabService.AddTab(tab, tabGroupId, true);
        }

        /// <summary>
        /// Each action tab overload returns false, reporting to the caller that no tab was opened.
        /// </summary>
        public bool OpenActionTab(CameraId cameraId, string ptzPresetName = null,
            string ptzPresetToken = null, bool isPlaybackMode = false, DateTime? position = null,
            System.Guid tabGroupId = default)
        {
            //Not Supported
            return false;
        }

        public bool OpenActionTab(IReadOnlyList<CameraId> cameraIds, bool isPlaybackMode = false,
            DateTime? pos = null, System.Guid tabGroupId = default)
        {
            //Not Supported
            return false;
        }

        public bool OpenActionTab(int layoutId, ServerId serverId, bool isPlaybackMode = false,
            DateTime? position = null, System.Guid tabGroupId = default)
        {
            //Not Supported
            return false;
        }

        public bool OpenActionTab(LayoutItem layoutItem, bool isPlaybackMode = false, DateTime? position = null, System.Guid tabGroupId = default)
        {
            //Not Supported
            return false;
        }

        public void OpenViews(System.Guid tabGroupId = default, bool isPlaybackMode = false)
        {
            //Not Supported
        }

        public void OpenSmartSearch(System.Guid tabGroupId = default)
        {
            //Not Supported
        }

        public void OpenHotkeys(System.Guid tabGroupId = default)
        {
            // Same reuse pattern, keyed on HotkeyTabViewModel.
            var tab = tabService.Tabs.FirstOrDefault(t => t is HotkeyTabViewModel);
            if (tab != null)
            {
                tabService.RequestSelection(tab);
                return;
            }

            tab = hotkeyTabViewProvider();
            tabService.AddTab(tab, tabGroupId, true);
        }

        public void OpenViewInScreen(Screen screen, LayoutItem item)
        {
            //Not Supported
        }

        public void OpenCameraInScreen(Screen screen, CameraModel camera)
        {
            //Not Supported
        }

        /// <summary>
        /// Returns null, so callers receive no tab.
        /// </summary>
        public ITabViewModel OpenCameraInNewTab(CameraModel camera)
        {
            //Not Supported
            return null;
        }

        public void OpenTabInScreen(Screen screen, ITabViewModel newTab, bool autoNavigate = true)
        {
            //Not Supported
        }
    }
}
