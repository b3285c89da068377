/*
 * Declares the entry points the rest of the client uses to open tabs: permission checks, generic
 * opening from a TabInfo or a hotkey, and typed openers for configuration, logs, export, action,
 * view, search, external data, hotkey and web-page tabs. Most openers take an optional tabGroupId
 * whose default is Guid.Empty. The action-tab family also takes a playback flag and an optional
 * position in time. The Screen region places views, cameras or a ready-made tab on a given Screen
 * or in a new window, or shows a status message or server folder inside a navigation tab.
 */
using System;
using System.Collections.Generic;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Mvvm;
using Client.Application.Hotkey.Settings;
using Client.Common;
using Client.Common.Cache.ComponentWebPages.Data;
using Client.Common.Cameras.Data;
using Client.Common.UI;
using Client.Tabs.Settings;
using Client.Views.Data;
using Client.Views.Tab.Navigation;
using WindowsClientApi.DeviceHandling.Devices;

namespace Client.Tabs;

public interface IOpenTabService
{
    /// <summary>
    /// Access is checked either by tab kind (TabIdentifier) or by the hotkey that would open the
    /// tab.
    /// </summary>
    bool HasPermissionsToAccess(TabIdentifier name);

    bool HasPermissionsToAccess(HotkeyName name);

    /// <summary>
    /// TabInfo is the same type that ITabViewModel.GetTabInfo returns and ApplyTabInfo accepts.
    /// forceToMain defaults to false.
    /// </summary>
    void OpenTab(TabInfo info, bool forceToMain = false);
		
    void OpenTab(Guid tabGroupId, HotkeyName name);

    void OpenConfiguration(Guid tabGroupId = default, ComponentWebPageModel componentConfigurationPage = null, string queryString = null);

    void OpenLogs(Guid tabGroupId = default);

    void OpenExportTab(Guid tabGroupId = default);

    /// <summary>
    /// Of the two export overloads, only this one lets the caller set autoNavigate.
    /// </summary>
    void OpenExportTab(bool autoNavigate, Guid tabGroupId = default);

    /// <summary>
    /// The OpenActionTab overloads differ only in their target: one camera, a list of cameras, a
    /// view by id on a server, a layout item, or no target. Each returns a bool the caller can
    /// test.
    /// </summary>
    bool OpenActionTab(CameraId cameraId, bool isPlaybackMode = false, DateTime? pos = null, Guid tabGroupId = default);

    bool OpenActionTab(IReadOnlyList<CameraId> cameraIds, bool isPlaybackMode = false, DateTime? pos = null, Guid tabGroupId = default);

    bool OpenActionTab(int viewId, ServerId serverId, bool isPlaybackMode = false, DateTime? pos = null, Guid tabGroupId = default);

    bool OpenActionTab(LayoutItem layoutItem, bool isPlaybackMode = false, DateTime? pos = null, Guid tabGroupId = default);

    bool OpenActionTab(bool isPlaybackMode = false, DateTime? pos = null, Guid tabGroupId = default);

    bool OpenClientCommandTab(IReadOnlyList<CameraId> cameraIds, bool isPlaybackMode = false, DateTime? pos = null, Guid tabGroupId = default);

    void OpenViews(Guid tabGroupId = default, bool isPlaybackMode = false);

    /// <summary>
    /// OpenView has no tabGroupId. Instead it carries playback state: time, export marker start and
    /// stop, speed, and autoPlay, which defaults to false. OpenCameraInRecordings takes the same
    /// set.
    /// </summary>
    void OpenView(LayoutItem layoutItem, bool isPlaybackMode = false, DateTime? time = null, DateTime? exportMarkerStart = null, DateTime? exportMarkerStop = null, double? playbackSpeed = null, bool autoPlay = false);

    void OpenSmartSearch(Guid tabGroupId = default);

    void OpenExternalData(Guid tabGroupId = default);

    void OpenHotkeys(Guid tabGroupId = default);

    void OpenWebPage(string address, string name = null, Guid tabGroupId = default);

    void OpenDeviceWebPage(ServerId serverId, string name, int? deviceId, string model, ApiModeDto apiMode, string discoveryId, Guid tabGroupId = default);

    void OpenComponentWebPage(ComponentWebPageModel componentWebPageModel, Guid tabGroupId = default);

    void OpenComponentWebPage(ComponentWebPageModel componentWebPageModel, string queryString, Guid tabGroupId = default);

    #region Screen

    void OpenViewInScreen(Screen screen, LayoutItem item);

    void OpenCameraInScreen(Screen screen, CameraModel camera);

    void OpenViewInNewWindow(LayoutItem item);

    void OpenCameraInNewWindow(CameraModel camera);

    /// <summary>
    /// This is the only opener here that returns the tab it created.
    /// </summary>
    ITabViewModel OpenCameraInNewTab(CameraModel camera);

    void OpenCameraInRecordings(CameraModel camera, DateTime? time, DateTime? exportMarkerStart, DateTime? exportMarkerStop, double? playbackSpeed = null, bool autoPlay = false);

    /// <summary>
    /// autoNavigate defaults to true here, as it does in ITabService.AddTab.
    /// </summary>
    void OpenTabInScreen(Screen screen, ITabViewModel newTab, bool autoNavigate = true);
    void OpenStatusViewInNavigationTab(string statusMessage, bool isPlayBack = false, ServerId? serverId = null, INavigationGroupPlugin navigationGroupPlugin = null);

    void OpenServerFolderInNavigationTab(RootViewFrame rootViewFrame, IViewNavigationGroupPlugin viewNavigationGroupPlugin, bool isPlayback = false);
    #endregion
}
