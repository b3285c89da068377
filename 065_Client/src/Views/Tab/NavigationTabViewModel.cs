/*
 * View model for a navigation tab that switches between live viewing and recordings playback, and
 * that can also act as an alert ("action") tab for live-view and recording alerts. The playback
 * flag drives the tab identifier, telemetry and automation names, icon and context-menu items,
 * while the two alert flags drive the icon and the tab name. Alert ownership is coordinated
 * through the shared tab user settings: a tab that turns an alert flag on broadcasts it, and every
 * other tab clears its own flag. Settings, cache and server subscriptions are made in OnTabAdded
 * and released in OnTabRemoved, while permission and hotkey subscriptions follow
 * OnLoaded/OnUnloaded, so each pair must be called symmetrically.
 */
namespace Client.Views.Tab
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;

    using Application.Help;
    using Application.Hotkey;
    using Application.Settings;

    using CA.Core.Telemetering;

    using Telvonex.ClientCommunication.Servers;
    using Telvonex.Core.Contracts;
    using Telvonex.Core.Threading;
    using Telvonex.Core.Threading.CrashOnFaulted;
    using Telvonex.MediaEngine.Streaming;
    using Telvonex.MediaEngine.Streaming.Data;
    using Telvonex.UI.UIDispatcher;

    using Common.Cache;
    using Common.Cache.Cameras;
    using Common.Cache.Permission;
    using Common.Cache.Views;
    using Common.UI;
    using Common.UI.Customization;
    using Common.Telemetering;

    using Themes.Svg;

    using Tabs.Settings;

    using Views.Cameras;
    using CameraViewModel = Client.Views.Cameras.CameraViewModel;
    using Views.Data;
    using Views.Tab.Hotkey;
    using Views.Tab.Navigation;
    using Views.Tab.Playback;


    public sealed class NavigationTabViewModel : NavigationTabViewModelBase, INavigationTabViewModel
    {
        private readonly IServerInformationService serverInformationService;
        private readonly ICameraNavigationGroupPlugin cameraNavigationGroupPlugin;
        private readonly IViewNavigationGroupPlugin viewNavigationGroupPlugin;
        private readonly IGeneralUserSettings generalUserSettings;
        private readonly IDashboardNavigationGroupPlugin dashboardNavigationGroupPlugin;
        /// <summary>
        /// Shared channel between tabs, used both to announce that this tab took over an alert type
        /// and to hear when another tab did.
        /// </summary>
        private readonly ITabUserSettings tabUserSettings;
        private readonly IUserPermissionsCacheService permissionsCacheService;
        /// <summary>
        /// Kept here although also passed to the base, because this class attaches its own hotkey
        /// handler in OnLoaded and detaches it in OnUnloaded.
        /// </summary>
        private readonly INavigationHotkeyService navigationHotkeyService;
        private readonly IViewCacheService viewCacheService;
        private readonly ICustomizationClientSettings clientSettings;
        private readonly ICameraCacheService cameraCache;

        public NavigationTabViewModel(
            IServerInformationService serverInformationService,
            ICameraNavigationGroupPlugin cameraNavigationGroupPlugin,
            IViewNavigationGroupPlugin viewNavigationGroupPlugin,
            IDashboardNavigationGroupPlugin dashboardNavigationGroupPlugin,
            IGeneralUserSettings generalUserSettings,
            ITabUserSettings tabUserSettings,
            IAggregatedTimelineViewModel aggregatedTimelineViewModel,
            IUserPermissionsCacheService permissionsCacheService,
            IViewModelService viewModelService,
            IDispatcherService dispatcherService,
            INavigationHotkeyService navigationHotkeyService,
            ICameraCacheService cameraCache,
            IViewCacheService viewCacheService,
            IBreadcrumbBarViewModel breadcrumbBarViewModel,
            INavigationViewModel navigationViewModel,
            ICustomizationClientSettings clientSettings,
            ITelemetryConfigurationService telemetryConfigurationService) :
            base(
                navigationHotkeyService,
                aggregatedTimelineViewModel,
                dispatcherService,
                permissionsCacheService,
                viewModelService,
                breadcrumbBarViewModel,
                generalUserSettings,
                navigationViewModel,
                telemetryConfigurationService,
                clientSettings)
        {
            this.serverInformationService = serverInformationService;
            this.cameraNavigationGroupPlugin = cameraNavigationGroupPlugin;
            this.viewNavigationGroupPlugin = viewNavigationGroupPlugin;
            this.dashboardNavigationGroupPlugin = dashboardNavigationGroupPlugin;
            this.generalUserSettings = generalUserSettings;
            this.tabUserSettings = tabUserSettings;
            this.permissionsCacheService = permissionsCacheService;
            this.cameraCache = cameraCache;
            this.viewCacheService = viewCacheService;
            this.clientSettings = clientSettings;
            this.navigationHotkeyService = navigationHotkeyService;

            // Sets an initial icon from the current alert flags and playback mode before any
            // property setter has had a chance to run.
            UpdateTabIcon();

            // Header toggle for live-view alerts; it flips the flag through the property setter,
            // so it does nothing while the tab is receiving client commands.
            HeaderMenuItems.Add(new MenuItemViewModel(
                Properties.Resources.TabNavigationItem_IsReceivingLiveViewAlerts,
                UserInteractionTelemetryResources.ReceiveLiveViewAlert,
                o =>
                {
                    IsReceivingLiveViewActions = !IsReceivingLiveViewActions;
                })
            {
                // Shows unchecked whenever client commands are being received, matching the setter
                // that ignores changes in that state.
                IsCheckedFunc = () => this.IsReceivingLiveViewActions && !this.IsReceivingClientCommands
            });

            HeaderMenuItems.Add(new MenuItemViewModel(
                Properties.Resources.TabNavigationItem_IsReceivingRecordingAlerts,
                UserInteractionTelemetryResources.ReceiveRecordingAlert,
                o =>
                {
                    IsReceivingRecordingActions = !IsReceivingRecordingActions;
                })
            {
                IsCheckedFunc = () => this.IsReceivingRecordingActions && !this.IsReceivingClientCommands
            });

            // Builds the right-click tab menu once at construction; it is rebuilt on every
            // playback-mode change.
            RefreshTabMenuItems();
        }

        /// <summary>
        /// The mapping from playback mode to identifier is reversed in ApplyTabInfo, where a
        /// Recordings identifier switches playback mode on.
        /// </summary>
        public override TabIdentifier Identifier => IsPlaybackMode ? TabIdentifier.Recordings : TabIdentifier.LiveView;
        public override string TelemetryName => IsPlaybackMode ? UserInteractionTelemetryResources.Recordings : UserInteractionTelemetryResources.LiveView;
        public override string AutomationId => IsPlaybackMode ? "recordings" : "live_view";
        public override string HelpTopic => IsPlaybackMode ? "recordings" : "live-view";

        public string Name => this.GetTabName();

        /// <summary>
        /// Besides storing the mode, refreshes the icon and menu items and raises change
        /// notifications for the mode-dependent names so bound UI and telemetry pick up the switch.
        /// </summary>
        public override bool IsPlaybackMode
        {
            get => base.IsPlaybackMode;
            set
            {
                base.IsPlaybackMode = value;

                UpdateTabIcon();
                RefreshTabMenuItems();

                this.OnPropertyChanged(nameof(TelemetryName));
                this.OnPropertyChanged(nameof(TelemetryTabName));
                this.OnPropertyChanged(nameof(AutomationId));
            }
        }

        /// <summary>
        /// Plain auto-property without change notification; while true it freezes both alert flags,
        /// because their setters return early.
        /// </summary>
        public bool IsReceivingClientCommands { get; set; }

        /// <summary>
        /// Setting true also broadcasts through the tab settings, so any other tab holding
        /// live-view alerts clears its flag; the setter does not compare with the old value, so
        /// setting true again broadcasts again.
        /// </summary>
        public bool IsReceivingLiveViewActions
        {
            get => this.Get<bool>();
            set
            {
                if (this.IsReceivingClientCommands)
                {
                    return;
                }

                this.Set(value);
                this.UpdateTabIcon();

                // The tab name depends on the alert flags (see GetTabName), so it must be
                // re-announced after each change.
                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(this.Name)));

                if (value)
                {
                    this.tabUserSettings.SendLiveActionTabChanged(this);
                }
            }
        }

        /// <summary>
        /// Same rules as IsReceivingLiveViewActions, applied to recording alerts and their own
        /// broadcast event.
        /// </summary>
        public bool IsReceivingRecordingActions
        {
            get => this.Get<bool>();
            set
            {
                if (this.IsReceivingClientCommands)
                {
                    return;
                }

                this.Set(value);
                this.UpdateTabIcon();

                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(this.Name)));

                if (value)
                {
                    this.tabUserSettings.SendRecordingActionTabChanged(this);
                }
            }
        }

        /// <summary>
        /// Reapplies the tree-view navigation mode after every full-screen change, using the
        /// current user setting.
        /// </summary>
        public override bool IsFullScreenMode
        {
            get => base.IsFullScreenMode;
            set
            {
                base.IsFullScreenMode = value;
                this.UpdateTreeViewMode(this.generalUserSettings.IsTreeViewNavigation);
            }
        }

        /// <summary>
        /// Extends the base snapshot with the three alert-related flags so they survive being saved
        /// and restored.
        /// </summary>
        public override TabInfo GetTabInfo()
        {
            var result = base.GetTabInfo();

            result.IsReceivingClientCommands = this.IsReceivingClientCommands;
            result.IsReceivingRecordingActions = this.IsReceivingRecordingActions;
            result.IsReceivingLiveActions = this.IsReceivingLiveViewActions;

            return result;
        }

        /// <summary>
        /// Order matters: IsReceivingClientCommands is restored first, so when it is true the two
        /// alert setters return early and keep their current values instead of the saved ones; for
        /// example info with client commands true and live actions true leaves the live flag
        /// unchanged.
        /// </summary>
        public override void ApplyTabInfo(TabInfo info)
        {
            base.ApplyTabInfo(info);

            this.IsReceivingClientCommands = info.IsReceivingClientCommands;
            this.IsReceivingLiveViewActions = info.IsReceivingLiveActions;
            this.IsReceivingRecordingActions = info.IsReceivingRecordingActions;
            this.IsPlaybackMode = info.Identifier == TabIdentifier.Recordings;
        }

        /// <summary>
        /// Subscriptions made here must be undone in OnTabRemoved, otherwise the shared services
        /// would keep this tab alive and keep calling it.
        /// </summary>
        public override void OnTabAdded()
        {
            base.OnTabAdded();

            this.tabUserSettings.LiveActionTabChanged += this.OnLiveActionTabChanged;
            this.tabUserSettings.RecordingActionTabChanged += this.OnRecordingActionTabChanged;
            this.generalUserSettings.PropertyChanged += this.GeneralUserSettingsOnPropertyChanged;
            this.viewCacheService.FlushPerformed += this.UpdateViewTabName;
            this.cameraCache.FlushPerformed += this.UpdateViewTabName;
            this.serverInformationService.ServerRemoved += this.OnServerRemoved;
            // Applies the current tree-view and navigation-type settings immediately, since the
            // change handlers only react to later changes.
            this.UpdateTreeViewMode(this.generalUserSettings.IsTreeViewNavigation);
            this.UpdateNavigationPlugins();
            this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(this.Name)));
        }

        public override void OnTabRemoved()
        {
            base.OnTabRemoved();

            this.tabUserSettings.LiveActionTabChanged -= this.OnLiveActionTabChanged;
            this.tabUserSettings.RecordingActionTabChanged -= this.OnRecordingActionTabChanged;
            this.generalUserSettings.PropertyChanged -= this.GeneralUserSettingsOnPropertyChanged;
            this.viewCacheService.FlushPerformed -= this.UpdateViewTabName;
            this.cameraCache.FlushPerformed -= this.UpdateViewTabName;
            this.serverInformationService.ServerRemoved -= this.OnServerRemoved;
        }

        /// <summary>
        /// Permission and hotkey handlers follow the load cycle rather than the tab's add/remove
        /// cycle.
        /// </summary>
        public override void OnLoaded()
        {
            base.OnLoaded();

            this.permissionsCacheService.TotalPermissionsChanged += this.OnTotalPermissionsChanged;
            this.navigationHotkeyService.HotKeyTriggered += this.OnHotKeyTriggered;
        }

        public override void OnUnloaded()
        {
            base.OnUnloaded();

            this.permissionsCacheService.TotalPermissionsChanged -= this.OnTotalPermissionsChanged;
            this.navigationHotkeyService.HotKeyTriggered -= this.OnHotKeyTriggered;
        }

        /// <summary>
        /// Hotkeys are ignored unless this tab is navigated to and no other handler has claimed the
        /// event; keys not handled here go to the base.
        /// </summary>
        protected override void OnHotKeyTriggered(object sender, HotkeyEventArgs e)
        {
            if (!this.IsNavigatedTo || e.Handled)
            {
                return;
            }

            switch (e.Name)
            {
                case Application.Hotkey.Settings.HotkeyName.TogglePlaybackMode:
                    // An inactive tab leaves the event unhandled so another tab can take it.
                    if (!this.IsActive)
                    {
                        break;
                    }

                    if (this.IsPlaybackEnabled)
                    {
                        this.IsPlaybackMode = !this.IsPlaybackMode;
                    }

                    // Marked handled even when playback is not enabled, so the key is consumed
                    // without a mode change.
                    e.SetHandled();
                    break;
                case Application.Hotkey.Settings.HotkeyName.ToggleActionTab:
                    if (!this.IsActive)
                    {
                        break;
                    }

                    // Works as one toggle for both alert types: if either is on, both turn off;
                    // for live=true, recording=false the value is true, so both become false, and
                    // if both were off both become true and each broadcasts to the other tabs.
                    var currentReceivingActions = this.IsReceivingRecordingActions || this.IsReceivingLiveViewActions;
                    this.IsReceivingLiveViewActions = !currentReceivingActions;
                    this.IsReceivingRecordingActions = !currentReceivingActions;
                    e.SetHandled();
                    break;
                default:
                    base.OnHotKeyTriggered(sender, e);
                    break;
            }
        }

        /// <summary>
        /// Chooses the tab caption by priority: both alert types, then recordings-only or live-only
        /// alert names, then the navigated view's frame name, then the initial layout item, then
        /// the initial camera, then the default name; every failed lookup also falls back to the
        /// default.
        /// </summary>
        private string GetTabName()
        {
            if (this.IsReceivingLiveViewActions && this.IsReceivingRecordingActions)
            {
                return Properties.Resources.NavigationTabViewModel_ActionTab;
            }

            if (this.IsReceivingRecordingActions)
            {
                return Properties.Resources.NavigationTabViewModel_ActionTabRecordings;
            }

            if (this.IsReceivingLiveViewActions)
            {
                return Properties.Resources.NavigationTabViewModel_ActionTabLiveview;
            }

            if (this.NavigatedView != null)
            {
                return this.NavigatedView.LayoutItem?.ViewFrame?.Name ?? Properties.Resources.NavigationTabViewModel_DefaultName;
            }

            // The initial layout item id is a pair: the first part is matched against each view
            // root's ServerId and the second is searched for inside that root.
            if (this.NavigationConfiguration.InitialLayoutItemId != null)
            {
                return
                    this.viewCacheService.Roots.FirstOrDefault(r => r.ServerId == this.NavigationConfiguration.InitialLayoutItemId.Item1)
                        ?.FindLayoutItemById(this.NavigationConfiguration.InitialLayoutItemId.Item2)?.ViewFrame?.Name
                    ?? Properties.Resources.NavigationTabViewModel_DefaultName;
            }

            if (this.NavigationConfiguration.InitialCameraId != null)
            {
                // Resolved from the camera cache, which is why a camera-cache flush re-announces
                // Name.
                return this.cameraCache.FindCamera(this.NavigationConfiguration.InitialCameraId)?.Name ??
                       Properties.Resources.NavigationTabViewModel_DefaultName;
            }

            return Properties.Resources.NavigationTabViewModel_DefaultName;
        }

        /// <summary>
        /// An alert tab always shows the alert icon, whichever mode it is in; otherwise the icon
        /// follows playback mode.
        /// </summary>
        private void UpdateTabIcon()
        {
            if (this.IsReceivingLiveViewActions || this.IsReceivingRecordingActions)
            {
                this.IconTemplateKey = IconKeys.AlertIconTemplate;
            }
            else
            {
                this.IconTemplateKey = this.IsPlaybackMode ? IconKeys.RecordingsIconTemplate : IconKeys.LiveIconTemplate;
            }
        }

        /// <summary>
        /// With the combined setting all three groups are shown and none forces a server root; with
        /// a single item type only that group is shown and it alone forces its server root.
        /// </summary>
        private void UpdateNavigationPlugins()
        {
            switch (this.generalUserSettings.NavigationItemType)
            {
                case NavigationItemType.ViewsAndCamerasAndDashboards:
                    this.viewNavigationGroupPlugin.ForceServerRoot = false;
                    this.cameraNavigationGroupPlugin.ForceServerRoot = false;
                    this.dashboardNavigationGroupPlugin.ForceServerRoot = false;
                    this.SetNavigationPlugins(
                        this.viewNavigationGroupPlugin,
                        this.cameraNavigationGroupPlugin,
                        this.dashboardNavigationGroupPlugin);
                    break;
                case NavigationItemType.Cameras:
                    this.viewNavigationGroupPlugin.ForceServerRoot = false;
                    this.cameraNavigationGroupPlugin.ForceServerRoot = true;
                    this.dashboardNavigationGroupPlugin.ForceServerRoot = false;
                    this.SetNavigationPlugins(this.cameraNavigationGroupPlugin);
                    break;
                case NavigationItemType.Views:
                    this.viewNavigationGroupPlugin.ForceServerRoot = true;
                    this.cameraNavigationGroupPlugin.ForceServerRoot = false;
                    this.dashboardNavigationGroupPlugin.ForceServerRoot = false;
                    this.SetNavigationPlugins(this.viewNavigationGroupPlugin);
                    break;
                case NavigationItemType.Dashboards:
                    this.viewNavigationGroupPlugin.ForceServerRoot = false;
                    this.cameraNavigationGroupPlugin.ForceServerRoot = false;
                    this.dashboardNavigationGroupPlugin.ForceServerRoot = true;
                    this.SetNavigationPlugins(this.dashboardNavigationGroupPlugin);
                    break;
                default:
                    // Any navigation item type not listed above only triggers an assertion and
                    // leaves the current plugins unchanged.
                    Asserter.Fail("Invalid navigation item type");
                    break;
            }
        }

        /// <summary>
        /// Rebuilds the tab menu from scratch; the nested groups are only a way to build the items,
        /// as they are flattened in order into the single TabMenuItems list.
        /// </summary>
        private void RefreshTabMenuItems()
        {
            this.TabMenuItems.Clear();

            var groups = new List<List<MenuItemViewModel>>
            {
                new List<MenuItemViewModel>()
                {
                    new MenuItemViewModel(
                        Properties.Resources.Views_TakeSnapshot,
                        UserInteractionTelemetryResources.TakeSnapshot,
                        o =>
                        {
                            // The null-conditional call lets a null parameter pass without taking
                            // a snapshot.
                            var cameraViewModel = (CameraViewModel)o;
                            cameraViewModel?.TakeSnapshot();
                        },
                        o =>
                        {
                            // Snapshot is offered only for a camera view whose stream graph is
                            // Loaded or Running and whose camera does not prevent snapshots.
                            if (!(o is CameraViewModel vm))
                            {
                                return false;
                            }

                            var streamController = vm.CameraStreamViewModel.SmoothVideoViewModel.StreamController;

                            if (streamController != null)
                            {
                                if (streamController.GraphState == FilterGraphState.Loaded ||
                                    streamController.GraphState == FilterGraphState.Running)
                                {
                                    // Comparing the nullable result with false makes a missing
                                    // view frame count as not allowed.
                                    return vm.ViewFrame?.Camera.UserPrivileges.IsSnapshotPrevented == false;
                                }
                            }

                            return false;
                        })
                    {
                        // The item is hidden, not greyed out, when the check above returns false.
                        IsHiddenOnDisabled = true
                    },
                },
                new List<MenuItemViewModel>
                {
                    new MenuItemViewModel(
                        Properties.Resources.Add_Snapshot_to_Export,
                        UserInteractionTelemetryResources.AddSnapshotToExport,
                        o =>
                        {
                            var cameraViewModel = (CameraViewModel)o;
                            var controller = cameraViewModel.CameraStreamViewModel.SmoothVideoViewModel.StreamController;
                            // The snapshot time is the stream's current UTC position in playback
                            // and the current UTC time in live mode.
                            this.AggregatedTimelineViewModel.ExportTimelineModule.AddSnapshotToExportList(
                                cameraViewModel.ViewFrame?.Camera,
                                controller,
                                this.IsPlaybackMode ? controller.UtcPosition : DateTime.UtcNow);
                        },
                        o =>
                        {
                            if (!(o is CameraViewModel vm))
                            {
                                return false;
                            }

                            var controller = vm.CameraStreamViewModel.SmoothVideoViewModel.StreamController;

                            // Both the export module's snapshot check and its exportability check
                            // for the camera must pass.
                            return this.AggregatedTimelineViewModel.ExportTimelineModule.CanAddSnapshotToExportList(
                                vm.ViewFrame?.Camera,
                                controller) &&
                                   this.AggregatedTimelineViewModel.ExportTimelineModule.IsExportable(
                                       vm.ViewFrame?.Camera);
                        })
                    {
                        IsHiddenOnDisabled = true
                    }
                }
            };

            foreach (var group in groups)
            {
                foreach (var item in group)
                {
                    this.TabMenuItems.Add(item);
                }
            }
        }

        /// <summary>
        /// A permission change can affect any permission-based property, so every property is
        /// re-announced.
        /// </summary>
        private void OnTotalPermissionsChanged(object sender, EventArgs e)
        {
            this.NotifyAllPropertiesChanged();
        }

        /// <summary>
        /// Reacts to another tab taking live-view alerts; the sender check keeps the announcing tab
        /// from clearing itself, and setting false does not broadcast again, so tabs do not trigger
        /// each other in a loop.
        /// </summary>
        private void OnLiveActionTabChanged(object sender, EventArgs e)
        {
            if (this == sender || !this.IsReceivingLiveViewActions)
            {
                return;
            }

            this.IsReceivingLiveViewActions = false;
        }

        private void OnRecordingActionTabChanged(object sender, EventArgs e)
        {
            if (this == sender || !this.IsReceivingRecordingActions)
            {
                return;
            }

            // Ignored by the setter if this tab is receiving client commands, so such a tab keeps
            // its flag.
            this.IsReceivingRecordingActions = false;
        }

        /// <summary>
        /// Only the navigation item type and tree-view settings affect this tab; other setting
        /// changes are ignored.
        /// </summary>
        private void GeneralUserSettingsOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(this.generalUserSettings.NavigationItemType):
                    this.UpdateNavigationPlugins();
                    break;
                case nameof(this.generalUserSettings.IsTreeViewNavigation):
                    this.UpdateTreeViewMode(this.generalUserSettings.IsTreeViewNavigation);
                    break;
            }
        }

        /// <summary>
        /// Cache flushes can rename views or cameras that GetTabName reads, so Name is
        /// re-announced.
        /// </summary>
        private void UpdateViewTabName(object sender, FlushPerformedEventArgs e)
        {
            this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(this.Name)));
        }

        private void OnServerRemoved(object sender, ServersChangedEventArgs e)
        {
            // The server is taken from the view frame first and from the layout item when there is
            // no frame.
            var serverId = this.NavigatedView?.ViewFrame?.ServerId ?? this.NavigatedView?.LayoutItem?.ServerId;
            // Does nothing when no view is shown or its server is not among those removed.
            if (serverId == null || !e.ServerIds.Contains(serverId.Value))
            {
                return;
            }

            // History is cleared so back-navigation cannot return to items of the removed server,
            // then the tab navigates to a view group item built for that server id; the returned
            // task is passed to CrashOnFaulted rather than awaited.
            this.ClearNavigationHistory();
            this.NavigateAsync(new ViewGroupLayoutItem(null, null, serverId.Value)).CrashOnFaulted();
        }
    }
}
