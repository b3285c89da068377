/*
 * Drives a navigation tab that shows either live video or recordings, chosen by IsPlaybackMode.
 * That mode also picks the tab identifier, help topic, telemetry and automation names, icon and
 * menu items. Two flags let the tab receive live-view or recording actions. Turning one on
 * broadcasts through the tab settings, and each other tab that is subscribed between OnTabAdded
 * and OnTabRemoved clears its own flag unless it is receiving client commands. Permission, hotkey
 * and general-setting events are subscribed in OnLoaded and removed in OnUnloaded. GetTabInfo and
 * ApplyTabInfo save and restore the flags and the mode.
 */
namespace Client.Views.Navigation.Tab;

using System;
using System.ComponentModel;
using System.Linq;

using Telvonex.MediaEngine.Streaming;
using Telvonex.MediaEngine.Streaming.Data;
using Telvonex.UI.UIDispatcher;

using Client.Application.Hotkey;
using Client.Application.Hotkey.Settings;
using Client.Application.Settings;
using Client.Common.Cache.Cameras;
using Client.Common.Cache.Permission;
using Client.Common.Cache.Views;
using Client.Common.Cameras.Data;
using Client.Common.UI;
using Client.Properties;
using Client.Tabs.Settings;
using Client.Themes.Svg;
using Client.Views.Cameras;
using CameraViewModel = Client.Views.Cameras.CameraViewModel;
using Client.Views.Data;
using Client.Views.Navigation.Basic;
using Client.Views.Navigation.Hotkey;
using Client.Views.Navigation.Playback;
using Client.Views.Navigation.Tree;

public sealed class NavigationTabViewModel : NavigationTabViewModelBase, INavigationTabViewModel
{
    private readonly IGeneralUserSettings generalUserSettings;
    private readonly ITabUserSettings tabUserSettings;
    private readonly IUserPermissionsCacheService permissionsCacheService;
    private readonly INavigationHotkeyService navigationHotkeyService;
    private readonly IViewCacheService viewCacheService;
    private readonly ICameraCacheService cameraCache;

    public NavigationTabViewModel(
        IGeneralUserSettings generalUserSettings,
        ITabUserSettings tabUserSettings,
        IAggregatedTimelineViewModel aggregatedTimelineViewModel,
        IUserPermissionsCacheService permissionsCacheService,
        IBasicNavigationViewModel basicNavigationViewModel,
        ISidebarNavigationViewModel sidebarNavigationViewModel,
        IViewRootService viewRootService,
        IViewModelService viewModelService,
        IViewCacheService viewCacheService,
        Func<CameraModel, CameraItemModel> cameraItemProvider,
        IDispatcherService dispatcherService,
        INavigationHotkeyService navigationHotkeyService,
        ICameraCacheService cameraCache,
        IBreadcrumbBarViewModel breadcrumbBarViewModel)
        : base(
            navigationHotkeyService,
            aggregatedTimelineViewModel,
            dispatcherService,
            permissionsCacheService,
            cameraCache,
            viewCacheService,
            basicNavigationViewModel,
            sidebarNavigationViewModel,
            viewRootService,
            viewModelService,
            cameraItemProvider,
            breadcrumbBarViewModel,
            generalUserSettings
        )
    {
        this.generalUserSettings = generalUserSettings;
        this.tabUserSettings = tabUserSettings;
        this.permissionsCacheService = permissionsCacheService;
        this.viewCacheService = viewCacheService;
        this.cameraCache = cameraCache;
        this.navigationHotkeyService = navigationHotkeyService;

        // The icon is set before the menus are built, so a new tab starts with the icon for its
        // current mode.
        UpdateTabIcon();

        // Header items toggle the action flags. Their check mark is hidden while the tab receives
        // client commands, because the flag setters then ignore writes.
        HeaderMenuItems.Add(new MenuItemViewModel(Resources.TabNavigationItem_IsReceivingLiveViewAlerts, o => IsReceivingLiveViewActions = !IsReceivingLiveViewActions, null)
        {
            IsCheckedFunc = () => IsReceivingLiveViewActions && !IsReceivingClientCommands
        });
        HeaderMenuItems.Add(new MenuItemViewModel(Resources.TabNavigationItem_IsReceivingRecordingAlerts, o => IsReceivingRecordingActions = !IsReceivingRecordingActions, null)
        {
            IsCheckedFunc = () => IsReceivingRecordingActions && !IsReceivingClientCommands
        });
        // Fills the per-camera context menu for the current mode.
        RefreshTabMenuItems();
    }

    public override TabIdentifier Identifier => IsPlaybackMode ? TabIdentifier.Recordings : TabIdentifier.LiveView;

    public override string HelpTopic => IsPlaybackMode ? "t10129862" : "t10129705";

    public override string TelemetryName => IsPlaybackMode ? Client.Common.Telemetering.UserInteractionTelemetryResources.Recordings : Client.Common.Telemetering.UserInteractionTelemetryResources.LiveView;

    public override string AutomationId => IsPlaybackMode ? "recordings" : "live_view";

    /// <summary>
    /// Worked out on each read. The action-flag setters raise its change notification because the
    /// name depends on those flags.
    /// </summary>
    public string Name => GetTabName();

    public override bool IsPlaybackMode
    {
        get => base.IsPlaybackMode;
        set
        {
            // The base state changes first, so the icon and menu items are rebuilt against the new
            // mode.
            base.IsPlaybackMode = value;
            UpdateTabIcon();
            RefreshTabMenuItems();
        }
    }

    /// <summary>
    /// A plain property with no change notification. While it is true, both action-flag setters
    /// ignore every write, including the clearing sent by other tabs.
    /// </summary>
    public bool IsReceivingClientCommands { get; set; }

    public bool IsReceivingLiveViewActions
    {
        get => Get<bool>();
        set
        {
            if (IsReceivingClientCommands)
                return;

            // The icon and name are refreshed on every accepted write, even when the value does
            // not change.
            Set(value);
            UpdateTabIcon();
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(Name)));

            // Only switching on is broadcast, which makes other tabs drop their live-action flag.
            // Switching off tells no one.
            if (value)
                tabUserSettings.SendLiveActionTabChanged(this);
        }
    }

    public bool IsReceivingRecordingActions
    {
        get => Get<bool>();
        set
        {
            if (IsReceivingClientCommands)
                return;

            Set(value);
            UpdateTabIcon();
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(Name)));

            // Same rule as for live actions, but through the recording broadcast.
            if (value)
                tabUserSettings.SendRecordingActionTabChanged(this);
        }
    }

    public override bool IsFullScreenMode
    {
        get => base.IsFullScreenMode;
        set
        {
            base.IsFullScreenMode = value;
            // Entering or leaving full screen applies the current tree-view navigation setting
            // again.
            UpdateTreeViewMode(generalUserSettings.IsTreeViewNavigation, true);
        }
    }

    public override TabInfo GetTabInfo()
    {
        // Adds the three action flags to the base snapshot so ApplyTabInfo can restore them.
        var info = base.GetTabInfo();
        info.IsReceivingClientCommands = IsReceivingClientCommands;
        info.IsReceivingRecordingActions = IsReceivingRecordingActions;
        info.IsReceivingLiveActions = IsReceivingLiveViewActions;
        return info;
    }

    public override void ApplyTabInfo(TabInfo info)
    {
        base.ApplyTabInfo(info);
        // Order matters here. Client commands are restored first, so when they are on, the two
        // flag writes below are ignored and the flags keep their current values.
        IsReceivingClientCommands = info.IsReceivingClientCommands;
        IsReceivingLiveViewActions = info.IsReceivingLiveActions;
        IsReceivingRecordingActions = info.IsReceivingRecordingActions;
        // The mode comes from the saved identifier and is set last, so its icon and menu refresh
        // sees the restored flags.
        IsPlaybackMode = info.Identifier == TabIdentifier.Recordings;
    }

    public override void OnTabAdded()
    {
        base.OnTabAdded();
        // These broadcast subscriptions last as long as the tab, not only while it is loaded, so a
        // tab that is not loaded still gives up its flags.
        tabUserSettings.LiveActionTabChanged += OnLiveActionTabChanged;
        tabUserSettings.RecordingActionTabChanged += OnRecordingActionTabChanged;
    }

    public override void OnTabRemoved()
    {
        base.OnTabRemoved();
        tabUserSettings.LiveActionTabChanged -= OnLiveActionTabChanged;
        tabUserSettings.RecordingActionTabChanged -= OnRecordingActionTabChanged;
    }

    public override void OnLoaded()
    {
        base.OnLoaded();
        // These handlers are removed again in OnUnloaded. The tree-view mode is applied right away
        // rather than waiting for a setting change.
        permissionsCacheService.TotalPermissionsChanged += OnTotalPermissionsChanged;
        navigationHotkeyService.HotKeyTriggered += OnHotKeyTriggered;
        generalUserSettings.PropertyChanged += GeneralUserSettingsOnPropertyChanged;
        UpdateTreeViewMode(generalUserSettings.IsTreeViewNavigation, true);
    }

    public override void OnUnloaded()
    {
        base.OnUnloaded();
        permissionsCacheService.TotalPermissionsChanged -= OnTotalPermissionsChanged;
        navigationHotkeyService.HotKeyTriggered -= OnHotKeyTriggered;
        generalUserSettings.PropertyChanged -= GeneralUserSettingsOnPropertyChanged;
    }

    protected override void OnHotKeyTriggered(object sender, HotkeyEventArgs e)
    {
        // Only the active, navigated-to tab reacts, and a key press another subscriber has already
        // handled is not applied again here.
        if (!IsActive || !IsNavigatedTo || e.Handled)
            return;

        switch (e.Name)
        {
            case HotkeyName.TogglePlaybackMode:
                // The key is marked handled even when playback is disabled, so it is used up
                // without any effect.
                if (IsPlaybackEnabled)
                    IsPlaybackMode = !IsPlaybackMode;

                e.SetHandled();
                return;
            case HotkeyName.ToggleActionTab:
                // If either flag is on, both turn off; otherwise both turn on. For example, live
                // on and recordings off gives isReceiving true, so both become false.
                var isReceiving = IsReceivingRecordingActions || IsReceivingLiveViewActions;
                IsReceivingLiveViewActions = !isReceiving;
                IsReceivingRecordingActions = !isReceiving;

                e.SetHandled();
                return;
            default:
                // All other hotkeys are passed to the base handler.
                base.OnHotKeyTriggered(sender, e);
                return;
        }
    }

    private string GetTabName()
    {
        // Order of choice: the action-tab names first, then the navigated view's frame name, then
        // the initial layout item's frame name, then the initial camera's name. Each one falls
        // back to the default name when missing.
        if (IsReceivingLiveViewActions && IsReceivingRecordingActions)
        {
            return Resources.NavigationTabViewModel_ActionTab;
        }

        if (IsReceivingRecordingActions)
        {
            return Resources.NavigationTabViewModel_ActionTabRecordings;
        }

        if (IsReceivingLiveViewActions)
        {
            return Resources.NavigationTabViewModel_ActionTabLiveview;
        }

        if (NavigatedView != null)
        {
            return NavigatedView.LayoutItem?.ViewFrame?.Name ?? Resources.NavigationTabViewModel_DefaultName;
        }

        if (InitialLayoutItemId != null)
        {
            // The first tuple element selects the server's view root and the second the layout
            // item inside it. If no root matches, the default name is used.
            var root = viewCacheService.Roots.FirstOrDefault(r => r.ServerId == InitialLayoutItemId.Item1);
            var layoutItem = root?.FindLayoutItemById(InitialLayoutItemId.Item2);
            return layoutItem?.ViewFrame?.Name ?? Resources.NavigationTabViewModel_DefaultName;
        }

        if (InitialCameraId != null)
        {
            return cameraCache.FindCamera(InitialCameraId)?.Name ?? Resources.NavigationTabViewModel_DefaultName;
        }

        return Resources.NavigationTabViewModel_DefaultName;
    }

    private void UpdateTabIcon()
    {
        // The alert icon replaces the mode icon whenever either action flag is on.
        if (IsReceivingLiveViewActions || IsReceivingRecordingActions)
        {
            IconTemplateKey = IconKeys.AlertIconTemplate;
            return;
        }

        IconTemplateKey = IsPlaybackMode ? IconKeys.RecordingsIconTemplate : IconKeys.LiveIconTemplate;
    }

    private void RefreshTabMenuItems()
    {
        // The list is cleared and rebuilt, so repeated calls do not duplicate items.
        TabMenuItems.Clear();
        var items = new MenuItemViewModel[]
        {
            new MenuItemViewModel(Resources.Views_TakeSnapshot, o => ((CameraViewModel)o)?.TakeSnapshot(), o =>
            {
                // Enabled only for a camera whose stream is running or paused and whose privileges
                // explicitly allow snapshots. A missing frame makes the comparison false, which
                // disables the item.
                var camera = o as CameraViewModel;
                var streamController = camera?.CameraStreamViewModel.SmoothVideoViewModel.StreamController;
                return streamController is
                           {
                               GraphState: FilterGraphState.Running or FilterGraphState.Paused
                           }
                       && camera.ViewFrame?.Camera.UserPrivileges.IsSnapshotPrevented == false;
            }),
            new MenuItemViewModel(Resources.Add_Snapshot_to_Export, o =>
            {
                var camera = (CameraViewModel)o;
                var streamController = camera.CameraStreamViewModel.SmoothVideoViewModel.StreamController;
                // Playback uses the stream position as the snapshot time; live video uses the
                // current UTC time, as the stream position is UTC.
                AggregatedTimelineViewModel.ExportTimelineModule.AddSnapshotToExportList(camera.ViewFrame?.Camera, streamController, IsPlaybackMode ? streamController.UtcPosition : DateTime.UtcNow);
            }, o =>
            {
                // Needs a camera that can be added to the export list and for which incident
                // reports or export are enabled. Otherwise the item is hidden rather than greyed
                // out.
                var camera = o as CameraViewModel;
                if (camera == null)
                    return false;

                var streamController = camera.CameraStreamViewModel.SmoothVideoViewModel.StreamController;
                return AggregatedTimelineViewModel.ExportTimelineModule.CanAddToExportList(camera.ViewFrame?.Camera, streamController)
                       && (AggregatedTimelineViewModel.ExportTimelineModule.IsIncidentReportEnabled(camera.ViewFrame?.Camera) ||
                           AggregatedTimelineViewModel.ExportTimelineModule.IsExportEnabled(camera.ViewFrame?.Camera));
            })
            {
                IsHiddenOnDisabled = true
            }
        };

        foreach (var item in items)
        {
            TabMenuItems.Add(item);
        }
    }

    /// <summary>
    /// Any permission change raises change notifications for every bound property.
    /// </summary>
    private void OnTotalPermissionsChanged(object sender, EventArgs e) => NotifyAllPropertiesChanged();
    private void OnLiveActionTabChanged(object sender, EventArgs e)
    {
        // Ignores its own broadcast. When another tab takes live actions, this tab's flag is
        // cleared, unless client commands block the setter.
        if (this == sender || !IsReceivingLiveViewActions)
            return;

        IsReceivingLiveViewActions = false;
    }

    private void OnRecordingActionTabChanged(object sender, EventArgs e)
    {
        // Same rule for recording actions.
        if (this == sender || !IsReceivingRecordingActions)
            return;

        IsReceivingRecordingActions = false;
    }

    private void GeneralUserSettingsOnPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        // Only the tree-view navigation setting affects this tab.
        if (e.PropertyName != nameof(IGeneralUserSettings.IsTreeViewNavigation))
            return;

        UpdateTreeViewMode(generalUserSettings.IsTreeViewNavigation, true);
    }
}
