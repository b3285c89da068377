/*
 * Drives one navigation tab that shows either live video or recordings for a single current view,
 * and switches between the two modes. Requests from the tree sidebar or the basic navigator,
 * hotkeys, drag-and-drop replacement and the back history all end in one Navigate(ViewBase)
 * method, which swaps NavigatedView and keeps its playback mode, active state and property-change
 * subscription in step. Saved tab settings are turned into initial ids by ApplyTabInfo.
 * TryDoInitialNavigation resolves those ids once the view root and camera caches are available.
 * Event subscriptions are paired: OnTabAdded/OnTabRemoved handle tab-name and action-tab events,
 * and OnLoaded/OnUnloaded handle everything else.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Telvonex.UI.UIDispatcher;
using Client.Application.Hotkey.Settings;
using Client.Application.Settings;
using Client.Application.Workspace;
using Client.Common;
using Client.Common.Cache.Cameras;
using Client.Common.Cameras.Data;
using Client.Common.UI;
using Client.LiveView.Views.Data;
using Client.LiveView.Views.Process;
using Client.Tabs;
using Client.Tabs.Settings;
using Client.Themes.Svg;
using Telvonex.UI.Mvvm.ConcurrentObservableCollection;
using Client.Views.Cameras;
using CameraViewModel = Client.Views.Cameras.CameraViewModel;
using Client.Views.Navigation.Basic;
using Client.Views.Navigation.Hotkey;
using Client.Views.Navigation.Playback;
using Client.Views.Navigation.Private;
using Client.Views.Navigation.Tree;
using Client.Properties;
using Client.Common.Cache.Views;

namespace Client.Views.Navigation
{
    /// <summary>
    /// Tab view model whose Identifier, help topic, telemetry name and icon all depend on
    /// IsPlaybackMode, so one instance serves as either a live view tab or a recordings tab.
    /// </summary>
    public class NavigationTabViewModel : TabViewModelBase
    {
        private readonly IDispatcherService dispatcherService;
        private readonly ITabUserSettings tabUserSettings;
        private readonly IWorkspacePermissionsCache permissionsCache;
        private readonly INavigationHotkeyService navigationHotkeyService;
        private readonly IViewCacheService viewCacheService;
        private readonly ICameraCacheService cameraCache;
        private readonly IGeneralUserSettings generalUserSettings;
        private readonly IViewRootService viewRootService;
        private readonly IViewModelService viewModelService;
        /// <summary>
        /// Back stack of previously shown views, newest last. It is locked on every access because
        /// the sidebar and basic-navigation request handlers navigate from thread-pool tasks.
        /// </summary>
        private readonly IList<ViewBase> navigationHistory = new List<ViewBase>();
        /// <summary>
        /// Factory that wraps a cache CameraModel in the list item shown by both navigation panes.
        /// </summary>
        private readonly Func<CameraModel, CameraItemModel> cameraItemProvider;
        /// <summary>
        /// Set by the first successful Navigate(ViewBase), after which TryDoInitialNavigation does
        /// nothing, so later view-root updates never override the user's choice.
        /// </summary>
        private bool isInitialNavigationDone;
        /// <summary>
        /// Search-open state of the basic navigator, saved when the tab is left and restored when
        /// it is shown again.
        /// </summary>
        private bool savedSearchIsOpen;
        /// <summary>
        /// True between OnLoaded and OnUnloaded. Captured as the isInitial flag passed to the
        /// view's navigation callbacks.
        /// </summary>
        private bool isLoaded;

        public NavigationTabViewModel(IDispatcherService dispatcherService, ITabUserSettings tabUserSettings, IWorkspacePermissionsCache permissionsCache,
            IAggregatedTimelineViewModel aggregatedTimelineViewModel, INavigationHotkeyService navigationHotkeyService, IViewCacheService viewCacheService,
            ICameraCacheService cameraCache, IGeneralUserSettings generalUserSettings, IBasicNavigationViewModel basicNavigationViewModel,
            ISidebarNavigationViewModel sidebarNavigationViewModel, IViewRootService viewRootService, IViewModelService viewModelService, 
            Func<CameraModel, CameraItemModel> cameraItemProvider)
        {
            this.dispatcherService = dispatcherService;
            this.tabUserSettings = tabUserSettings;
            this.permissionsCache = permissionsCache;
            this.navigationHotkeyService = navigationHotkeyService;
            this.viewCacheService = viewCacheService;
            this.cameraCache = cameraCache;
            this.generalUserSettings = generalUserSettings;
            this.viewRootService = viewRootService;
            this.viewModelService = viewModelService;
            this.cameraItemProvider = cameraItemProvider;

            // Both navigation panes get the same view root and the same Cameras collection, so
            // additions and deletions handled in this class show up in both.
            AggregatedTimelineViewModel = aggregatedTimelineViewModel;
            BasicNavigationViewModel = basicNavigationViewModel;
            SidebarNavigationViewModel = sidebarNavigationViewModel;
            BasicNavigationViewModel.RootItem = viewRootService.Root;
            SidebarNavigationViewModel.RootItem = viewRootService.Root;
            DragOverModel = new DragOverModel();
            Cameras = new ConcurrentObservableCollection<CameraItemModel>();
            SidebarNavigationViewModel.Cameras = Cameras;
            BasicNavigationViewModel.Cameras = Cameras;
            MenuItems = new ObservableCollection<MenuItemViewModel>();
            ReplaceCommand = new RelayCommand(Replace);
            // Closing the aggregated timeline only leaves playback mode; the IsPlaybackMode setter
            // then updates the view, the timeline and the icon.
            AggregatedTimelineViewModel.CloseCommand = new RelayCommand(() => IsPlaybackMode = false);
            UpdateTabIcon();

            // Header menu toggles for receiving alerts. Each menu item flips its flag and reads
            // the current flag back through IsCheckedFunc to show its check mark.
            HeaderMenuItems.Add(new MenuItemViewModel(Resources.TabNavigationItem_IsReceivingLiveViewAlerts, 
                o => IsReceivingLiveViewActions = !IsReceivingLiveViewActions, null) {IsCheckedFunc = () => IsReceivingLiveViewActions});
            HeaderMenuItems.Add(new MenuItemViewModel(Resources.TabNavigationItem_IsReceivingRecordingAlerts, 
                o => IsReceivingRecordingActions = !IsReceivingRecordingActions, null) { IsCheckedFunc = () => IsReceivingRecordingActions });
        }

        public override TabIdentifier Identifier => IsPlaybackMode ?  TabIdentifier.Recordings : TabIdentifier.LiveView;

        public override string HelpTopic => IsPlaybackMode ? "recordings_page.html" : "live_view_page.html";

        public override string TelemetryName => IsPlaybackMode ? Client.Common.Telemetering.UserInteractionTelemetryResources.Recordings : Client.Common.Telemetering.UserInteractionTelemetryResources.LiveView;

        public override string AutomationId => IsPlaybackMode ? "recordings" : "live_view";

        public ConcurrentObservableCollection<CameraItemModel> Cameras { get; }

        /// <summary>
        /// Recomputed on every read. Setters that can change it raise PropertyChanged for Name
        /// explicitly.
        /// </summary>
        public string Name => GetTabName();

        /// <summary>
        /// Keeps the aggregated timeline tied to the same tab id as the tab itself.
        /// </summary>
        public override Guid TabId
        {
            get => base.TabId;
            set
            {
                base.TabId = value;
                AggregatedTimelineViewModel.TabId = value;
            }
        }

        /// <summary>
        /// When set to true, this tab announces through tabUserSettings that it is the live view
        /// action tab. The other tabs then clear their own flag in OnLiveActionTabChanged, so at
        /// most one of them stays marked.
        /// </summary>
        public bool IsReceivingLiveViewActions
        {
            get => Get<bool>(nameof(IsReceivingLiveViewActions));
            set
            {
                Set(value, nameof(IsReceivingLiveViewActions));
                UpdateTabIcon();
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(Name)));

                if (value)
                    tabUserSettings.SendLiveActionTabChanged(this);
            }
        }

        /// <summary>
        /// Same scheme as IsReceivingLiveViewActions, but for recording actions and
        /// OnRecordingActionTabChanged.
        /// </summary>
        public bool IsReceivingRecordingActions
        {
            get => Get<bool>(nameof(IsReceivingRecordingActions));
            set
            {
                Set(value, nameof(IsReceivingRecordingActions));
                UpdateTabIcon();
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(Name)));

                if (value)
                    tabUserSettings.SendRecordingActionTabChanged(this);
            }
        }

        public bool IsTreeViewMode
        {
            get => Get<bool>(nameof(IsTreeViewMode));
            set => Set(value, nameof(IsTreeViewMode));
        }

        public bool IsBasicNavigationEnabled
        {
            get => Get<bool>(nameof(IsBasicNavigationEnabled));
            set => Set(value, nameof(IsBasicNavigationEnabled));
        }

        /// <summary>
        /// True only when the user may access recorded video and the current view contains cameras.
        /// </summary>
        public bool IsPlaybackEnabled => CanAccessRecordings();

        /// <summary>
        /// Setting this also sets IsPlaybackMode, whose setter recomputes this property through
        /// UpdateIsPlaybackShowing. For example, setting true while IsPlaybackEnabled is false
        /// leaves IsPlaybackMode true but stores IsPlaybackShowing as false.
        /// </summary>
        public bool IsPlaybackShowing
        {
            get => Get<bool>(nameof(IsPlaybackShowing));
            set
            {
                Set(value, nameof(IsPlaybackShowing));
                IsPlaybackMode = value;                
                TrackNavigation(value);

            }
        }

        /// <summary>
        /// Propagates the mode to the current view and the timeline. It then recomputes
        /// IsPlaybackShowing and the active state, since the timeline is active only in playback
        /// mode.
        /// </summary>
        public bool IsPlaybackMode
        {
            get => Get<bool>(nameof(IsPlaybackMode));
            set
            {
                Set(value, nameof(IsPlaybackMode));
                if (NavigatedView != null)
                    NavigatedView.IsPlaybackMode = value;
                UpdateIsPlaybackShowing();
                UpdateIsActive();
                AggregatedTimelineViewModel.IsPlaybackMode = value;
                UpdateTabIcon();
            }
        }

        public DragOverModel DragOverModel
        {
            get => Get<DragOverModel>(nameof(DragOverModel));
            set => Set(value, nameof(DragOverModel));
        }

        public ObservableCollection<MenuItemViewModel> MenuItems
        {
            get => Get<ObservableCollection<MenuItemViewModel>>(nameof(MenuItems));
            set => Set(value, nameof(MenuItems));
        }

        /// <summary>
        /// Full-screen mode forces tree-view navigation off, so the navigation wiring is
        /// recomputed.
        /// </summary>
        public override bool IsFullScreenMode
        {
            get => Get<bool>(nameof(IsFullScreenMode));
            set
            {
                Set(value, nameof(IsFullScreenMode));
                UpdateTreeViewMode();
            }
        }

        /// <summary>
        /// Entering or leaving the tab changes whether the current view and the timeline count as
        /// active.
        /// </summary>
        public override bool IsNavigatedTo
        {
            get => Get<bool>(nameof(IsNavigatedTo));
            set
            {
                Set(value, nameof(IsNavigatedTo));
                UpdateIsActive();
            }
        }

        public override bool IsActive
        {
            get => Get<bool>(nameof(IsActive));
            set
            {
                Set(value, nameof(IsActive));
                UpdateIsActive();
            }
        }

        public ICommand ReplaceCommand { get; }

        public IAggregatedTimelineViewModel AggregatedTimelineViewModel { get; }

        public ISidebarNavigationViewModel SidebarNavigationViewModel { get; }

        public IBasicNavigationViewModel BasicNavigationViewModel { get; }

        public LayoutItem InitialLayoutItem { get; set; }

        public CameraModel InitialCamera { get; set; }

        /// <summary>
        /// Server and layout item id restored from saved tab info. It is resolved to a LayoutItem
        /// only once the view root is available, and takes priority over InitialLayoutItem.
        /// </summary>
        public Tuple<ServerId, int> InitialLayoutItemId { get; set; }

        /// <summary>
        /// Camera id restored from saved tab info. It is used only when no layout item can be
        /// navigated to.
        /// </summary>
        public CameraId InitialCameraId { get; set; }

        /// <summary>
        /// Null assignments are ignored, so a view, once shown, is never cleared. If the tab is
        /// currently shown, the old view is navigated from and the new one navigated to. If it is
        /// not, the new view is told it is navigated from, which puts it in the background state
        /// straight away.
        /// </summary>
        public ViewBase NavigatedView
        {
            get => Get<ViewBase>(nameof(NavigatedView));
            set
            {
                if (value == null)
                    return;

                if (IsNavigatedTo)
                {
                    NavigatedView?.OnNavigatedFrom(true);
                    value.OnNavigatedTo(true);
                }
                else
                {
                    value.OnNavigatedFrom(true);
                }

                Set(value, nameof(NavigatedView));
                UpdateIsActive();
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(Name)));

                Log.Info("Navigated to: {0}", value.LayoutItem?.ViewFrame?.Name);
            }
        }

        /// <summary>
        /// Stores the tab state for saving. It prefers the current view's layout item; before any
        /// navigation it falls back to the initial ids so an unvisited tab keeps what it was
        /// restored with. A layout item id wins over a camera id. For example, an ad hoc camera
        /// layout item without an Id stores only the server and camera id.
        /// </summary>
        public override TabInfo GetTabInfo()
        {
            var info = base.GetTabInfo();
            info.IsReceivingRecordingActions = IsReceivingRecordingActions;
            info.IsReceivingLiveActions = IsReceivingLiveViewActions;

            if (NavigatedView?.LayoutItem == null)
            {
                if (InitialLayoutItemId != null)
                {
                    info.ServerId =  InitialLayoutItemId.Item1;
                    info.LayoutItemId = InitialLayoutItemId.Item2;
                }
                else if (InitialCameraId != null)
                {
                    info.ServerId = InitialCameraId.ServerId;
                    info.CameraId = InitialCameraId.DatabaseId;
                }
            }
            else
            {
                info.ServerId = NavigatedView.LayoutItem.ServerId;
                var cameraViewFrame = NavigatedView.LayoutItem.ViewFrame as CameraViewFrame;
                if (NavigatedView.LayoutItem.Id != null)
                {
                    info.LayoutItemId = NavigatedView.LayoutItem.Id.Value;
                }
                else if (cameraViewFrame != null)
                {
                    if (cameraViewFrame.CameraId != null)
                        info.CameraId = cameraViewFrame.CameraId.Value;
                }
            }

            return info;
        }

        /// <summary>
        /// Restores a saved tab. A negative id means none is set, and the layout item id takes
        /// priority. For example, LayoutItemId = -1 and CameraId = 5 produce InitialCameraId (5,
        /// ServerId), while LayoutItemId = 3 ignores the camera id. The actual navigation happens
        /// later in TryDoInitialNavigation.
        /// </summary>
        public override void ApplyTabInfo(TabInfo info)
        {
            base.ApplyTabInfo(info);
            IsReceivingLiveViewActions = info.IsReceivingLiveActions;
            IsReceivingRecordingActions = info.IsReceivingRecordingActions;
            IsPlaybackMode = info.Identifier == TabIdentifier.Recordings;
            if (info.LayoutItemId >= 0)
            {
                InitialLayoutItemId = new Tuple<ServerId, int>(info.ServerId, info.LayoutItemId);
            }
            else if (info.CameraId >= 0)
            {
                InitialCameraId = new CameraId(info.CameraId, info.ServerId);
            }

            OnPropertyChanged(new PropertyChangedEventArgs(nameof(Name)));
        }

        /// <summary>
        /// Closes the basic search while the tab is hidden, remembering whether it was open. The
        /// view's own callback is queued at ContextIdle, and isInitial is captured now so a load
        /// state change before the callback runs does not alter it.
        /// </summary>
        public override void OnNavigatedFrom()
        {
            base.OnNavigatedFrom();
            savedSearchIsOpen = BasicNavigationViewModel.IsSearchOpen;
            BasicNavigationViewModel.IsSearchOpen = false;
            UpdateIsBasicNavigationEnabled();
            var isInitial = !isLoaded;

            dispatcherService.BeginDispatchOnUIThread(() => NavigatedView?.OnNavigatedFrom(isInitial), DispatcherPriority.ContextIdle);
        }

        /// <summary>
        /// Mirror of OnNavigatedFrom: restores the saved search state and notifies the current view
        /// at idle priority.
        /// </summary>
        public override void OnNavigatedTo()
        {
            base.OnNavigatedTo();

            BasicNavigationViewModel.IsSearchOpen = savedSearchIsOpen;
            UpdateIsBasicNavigationEnabled();
            var isInitial = !isLoaded;

            dispatcherService.BeginDispatchOnUIThread(() => NavigatedView?.OnNavigatedTo(isInitial), DispatcherPriority.ContextIdle);
        }

        /// <summary>
        /// Subscribed for the tab's whole lifetime rather than only while loaded, so the action-tab
        /// exclusivity and the tab name stay current for background tabs. The direct call computes
        /// the name once immediately.
        /// </summary>
        public override void OnTabAdded()
        {
            base.OnTabAdded();

            tabUserSettings.LiveActionTabChanged += OnLiveActionTabChanged; 
            tabUserSettings.RecordingActionTabChanged += OnRecordingActionTabChanged;
            viewCacheService.FlushPerformed += OnUpdateTabNameWhileInBackground;
            cameraCache.FlushPerformed += OnUpdateTabNameWhileInBackground;
            OnUpdateTabNameWhileInBackground(this, EventArgs.Empty);
        }

        public override void OnTabRemoved()
        {
            base.OnTabRemoved();

            viewCacheService.FlushPerformed -= OnUpdateTabNameWhileInBackground;
            cameraCache.FlushPerformed -= OnUpdateTabNameWhileInBackground;
            tabUserSettings.LiveActionTabChanged -= OnLiveActionTabChanged;
            tabUserSettings.RecordingActionTabChanged -= OnRecordingActionTabChanged;
        }

        /// <summary>
        /// Wires the tab up when it becomes visible. The shared camera list is rebuilt only if the
        /// camera cache has already been flushed; otherwise OnCamerasAdded fills it. Initial
        /// navigation is attempted here and again on each view-root update. UpdateTreeViewMode runs
        /// last and attaches the navigation-request handlers for whichever pane is in use.
        /// </summary>
        public override void OnLoaded()
        {
            isLoaded = true;
            viewRootService.Subscribe();
            viewModelService.Subscribe();
            if (cameraCache.IsFlushed)
            {
                Cameras.Clear();
                Cameras.AddRange(cameraCache.AccessibleCameras.Select(c => cameraItemProvider(c)));
            }
            if (NavigatedView != null)
                NavigatedView.PropertyChanged += NavigatedViewOnPropertyChanged;
            TryDoInitialNavigation();
            permissionsCache.TotalPermissionsChanged += OnTotalPermissionsChanged;
            cameraCache.CamerasAdded += OnCamerasAdded;
            cameraCache.CameraDeleted += OnCameraDeleted;
            generalUserSettings.PropertyChanged += GeneralUserSettingsOnPropertyChanged;
            viewRootService.ViewRootUpdated += OnViewRootUpdated;
            viewModelService.ViewUpdated += OnViewUpdated;
            navigationHotkeyService.HotKeyTriggered += OnHotKeyTriggered;
            UpdateTreeViewMode();
        }

        /// <summary>
        /// Undoes everything OnLoaded attached, including the request handlers UpdateTreeViewMode
        /// added to either pane. Handlers added in OnTabAdded stay attached.
        /// </summary>
        public override void OnUnloaded()
        {
            isLoaded = false;
            viewModelService.Unsubscribe();
            viewRootService.Unsubscribe();
            permissionsCache.TotalPermissionsChanged -= OnTotalPermissionsChanged;
            cameraCache.CamerasAdded -= OnCamerasAdded;
            cameraCache.CameraDeleted -= OnCameraDeleted;
            generalUserSettings.PropertyChanged -= GeneralUserSettingsOnPropertyChanged;
            SidebarNavigationViewModel.ViewNavigationRequested -= OnViewNavigationRequested;
            SidebarNavigationViewModel.CameraNavigationRequested -= OnCameraNavigationRequested;
            SidebarNavigationViewModel.NavigateBackRequested -= OnNavigateBackRequested;
            BasicNavigationViewModel.ViewNavigationRequested -= OnViewNavigationRequested;
            BasicNavigationViewModel.CameraNavigationRequested -= OnCameraNavigationRequested;
            BasicNavigationViewModel.NavigateBackRequested -= OnNavigateBackRequested;
            viewRootService.ViewRootUpdated -= OnViewRootUpdated;
            viewModelService.ViewUpdated -= OnViewUpdated;
            navigationHotkeyService.HotKeyTriggered -= OnHotKeyTriggered;
            if (NavigatedView != null)
                NavigatedView.PropertyChanged -= NavigatedViewOnPropertyChanged;
        }

        public bool CanGoBack()
        {
            lock (navigationHistory)
            {
                return navigationHistory.Any();
            }
        }

        /// <summary>
        /// Pops the newest history entry and shows it without remembering the current view, so
        /// stepping back never pushes onto the stack again. Returns false on an empty history.
        /// </summary>
        public bool GoBack()
        {
            ViewBase lastView;
            lock (navigationHistory)
            {
                if (!navigationHistory.Any())
                    return false;
                lastView = navigationHistory.Last();
                navigationHistory.RemoveAt(navigationHistory.Count - 1);
            }

            Navigate(lastView, false);
            return true;
        }

        public void SetViewSelection(LayoutItem layoutItem)
        {
            BasicNavigationViewModel.SetViewSelection(layoutItem);
            SidebarNavigationViewModel.SetViewSelection(layoutItem);
        }

        public void SetCameraSelection(CameraModel camera)
        {
            BasicNavigationViewModel.SetCameraSelection(camera);
            SidebarNavigationViewModel.SetCameraSelection(camera);
        }

        /// <summary>
        /// Does nothing for null or for the layout item already shown. Otherwise it asks the view
        /// model service for a view bound to this tab's id.
        /// </summary>
        public void Navigate(LayoutItem layoutItem, bool remember = false)
        {
            if (layoutItem == null || NavigatedView?.LayoutItem == layoutItem)
                return;

            var viewBase = viewModelService.Provide(layoutItem, null, TabId, true);
            Navigate(viewBase, remember);
        }

        /// <summary>
        /// Skips navigation when a camera view already shows this camera. Otherwise the camera is
        /// wrapped in an ad hoc single-camera layout item.
        /// </summary>
        public void Navigate(CameraModel camera, bool remember = false)
        {
            if (NavigatedView is CameraViewModel cameraViewModel)
            {
                if (cameraViewModel.ViewFrame?.Camera == camera)
                    return;
            }

            Navigate(CreateCameraLayoutItem(camera), remember);
        }

        /// <summary>
        /// Central navigation step. The handler is moved from the old view to the new one so
        /// IsPlaybackEnabled follows only the shown view. Visibility and playback mode are set
        /// before NavigatedView is assigned, so the view carries the tab's mode when its navigation
        /// callbacks run. IsPlaybackShowing is recomputed on a separate task.
        /// </summary>
        public void Navigate(ViewBase viewBase, bool remember = false)
        {
            if (viewBase == NavigatedView || viewBase == null)
                return;

            if (viewBase is CameraViewModel cameraViewModel)
                cameraViewModel.IsSelected = true;

            // Only explicit remember requests push the outgoing view, so the first navigation and
            // back steps leave the history unchanged.
            if (remember && NavigatedView != null)
                lock(navigationHistory)
                {
                    navigationHistory.Add(NavigatedView);
                }

            if (NavigatedView != null)
                NavigatedView.PropertyChanged -= NavigatedViewOnPropertyChanged;

            viewBase.Visibility = Visibility.Visible;
            viewBase.IsPlaybackMode = IsPlaybackMode;

            NavigatedView = viewBase;

            isInitialNavigationDone = true;
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsPlaybackEnabled)));

            if (NavigatedView != null)
                NavigatedView.PropertyChanged += NavigatedViewOnPropertyChanged;

            System.Threading.Tasks.Task.Factory.StartNew(UpdateIsPlaybackShowing);
        }

        private bool CanAccessRecordings()
        {
            // The comparison with true treats a missing view as having no cameras.
            return permissionsCache.TotalPermissions.CanAccessRecordedVideo && NavigatedView?.IsContainingCameras == true;
        }

        /// <summary>
        /// Name priority: action-tab names first, then the shown view, then the restored layout
        /// item or camera found in the caches, then the default. For example, with both alert flags
        /// set the action tab name wins even when a view is shown.
        /// </summary>
        private string GetTabName()
        {
            if (IsReceivingLiveViewActions && IsReceivingRecordingActions)
                return Resources.NavigationTabViewModel_ActionTab;
            if (IsReceivingRecordingActions)
                return Resources.NavigationTabViewModel_ActionTabRecordings;
            if (IsReceivingLiveViewActions)
                return Resources.NavigationTabViewModel_ActionTabLiveview;

            if (NavigatedView != null)
                return NavigatedView.LayoutItem?.ViewFrame?.Name ?? Resources.NavigationTabViewModel_DefaultName;

            if (InitialLayoutItemId != null)
                return viewCacheService.Roots.FirstOrDefault(r => r.ServerId == InitialLayoutItemId.Item1)?
                                     .FindLayoutItemById(InitialLayoutItemId.Item2)?.ViewFrame.Name
                       ?? Resources.NavigationTabViewModel_DefaultName;

            if (InitialCameraId != null)
                return cameraCache.FindCamera(InitialCameraId)?.Name ?? Resources.NavigationTabViewModel_DefaultName;

            return Resources.NavigationTabViewModel_DefaultName;
        }

        /// <summary>
        /// Raised on cache flushes so the name derived from the initial ids is recomputed once the
        /// caches can resolve them, even when the tab is not loaded.
        /// </summary>
        private void OnUpdateTabNameWhileInBackground(object sender, EventArgs e)
        {
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(Name)));
        }

        /// <summary>
        /// Handles a drop of a camera, view or map onto a view. Folders are ignored. Replacing the
        /// shown view becomes an in-tab navigation that tries the camera first, then the view item,
        /// then the map item. Replacing any other view goes to viewModelService.Replace with the
        /// view item first, then the map, then a camera layout item.
        /// </summary>
        private void Replace(object param)
        {
            var replaceData = param as ReplaceData;
            if (replaceData == null)
                return;

            if (replaceData.ViewItem?.ViewFrame is FolderViewFrame)
                return;

            if (replaceData.ViewToReplace == NavigatedView)
            {
                if (replaceData.Camera != null)
                {
                    Navigate(replaceData.Camera, false);
                    return;
                }

                if (replaceData.ViewItem != null)
                {
                    Navigate(replaceData.ViewItem.LayoutItem, false);
                    return;
                }

                if (replaceData.MapItem != null)
                {
                    Navigate(replaceData.MapItem.LayoutItem, false);
                    return;
                }

                return;
            }

            var layoutItem = 
                replaceData.ViewItem?.LayoutItem
                ?? replaceData.MapItem?.LayoutItem
                ?? CreateCameraLayoutItem(replaceData.Camera);

            viewModelService.Replace(layoutItem, replaceData.ViewToReplace);
            NotifyAllPropertiesChanged();
        }

        /// <summary>
        /// Builds a one-camera layout item on the camera's server, named after the camera.
        /// </summary>
        private static ViewGroupLayoutItem CreateCameraLayoutItem(CameraModel camera)
        {
            var frame = new CameraViewFrame(camera.ServerId) {Camera = camera, Name = camera.Name};
            return new ViewGroupLayoutItem(frame);
        }

        /// <summary>
        /// Runs until one navigation succeeds. With no restored value and a flushed view root, it
        /// opens the first non-folder item or else the first accessible camera. With a restored
        /// value, it resolves the id form before the object form. A layout item is used only if it
        /// has no null camera and is accessible; otherwise it falls back to the camera path.
        /// </summary>
        private void TryDoInitialNavigation()
        {
            if (isInitialNavigationDone)
                return;

            LayoutItem navigateToLayoutItem;
            var hasInitialValue = InitialLayoutItemId != null || InitialLayoutItem != null 
                || InitialCameraId != null || InitialCamera != null;
            var isFlushed = viewRootService.IsFlushed;

            if (!hasInitialValue && isFlushed)
            {
                navigateToLayoutItem = FindFirstChild(viewRootService.Root);
            }
            else
            {
                navigateToLayoutItem = InitialLayoutItemId != null 
                                           ? FindLayoutItem(InitialLayoutItemId.Item2, InitialLayoutItemId.Item1) : 
                                           InitialLayoutItem;
            }

            if (navigateToLayoutItem != null && !navigateToLayoutItem.ContainsNullCamera && navigateToLayoutItem.ViewFrame.HasAccess)
            {
                Navigate(navigateToLayoutItem);
                SetViewSelection(navigateToLayoutItem);
                return;
            }
            
            // Without restored values the first accessible camera is taken. Otherwise the saved
            // camera id is matched against accessible cameras, or InitialCamera is used as given.
            var navigateToCamera = !hasInitialValue && isFlushed ? 
                cameraCache.AccessibleCameras.FirstOrDefault() 
                                       : InitialCameraId != null ? 
                cameraCache.AccessibleCameras.FirstOrDefault(c => new CameraId(c) == InitialCameraId) : InitialCamera;

            if (navigateToCamera != null)
            {
                // User had privileges to see the camera before reload, but now, the access has been revoked.
                // Don't try to navigate then.
                if (navigateToCamera.HasNoAccess)
                    return;

                Navigate(navigateToCamera);
                SetCameraSelection(navigateToCamera);
            }
        }

        /// <summary>
        /// Picks the first top-level root child whose server matches or whose server id is empty,
        /// then searches that subtree for the id. For example, a child with an empty server id
        /// listed before the matching server is the one searched.
        /// </summary>
        private LayoutItem FindLayoutItem(int id, ServerId serverId)
        {
            var server = viewRootService.Root.Children.FirstOrDefault(item => item.ViewFrame?.ServerId == serverId ||
                                                            item.ViewFrame?.ServerId == ServerId.Empty);
            return server?.LayoutItem?.FindById(id, null);
        }

        /// <summary>
        /// Depth-first, pre-order search that returns the first item that is neither a folder nor
        /// the root; null when the tree holds only folders.
        /// </summary>
        private static LayoutItem FindFirstChild(ViewItemModel parent)
        {
            if (parent == null)
                return null;

            if (parent.LayoutItem?.ViewFrame != null)
            {
                if (!(parent.LayoutItem?.ViewFrame is FolderViewFrame ) 
                    && !(parent.LayoutItem?.ViewFrame is RootViewFrame))
                {
                    return parent.LayoutItem;
                }
            }

            return parent.Children.Select(FindFirstChild).FirstOrDefault(item => item != null);
        }

        /// <summary>
        /// The view is active only when the tab is both navigated to and active. The timeline
        /// additionally requires playback mode.
        /// </summary>
        private void UpdateIsActive()
        {
            if (NavigatedView != null)
                NavigatedView.IsActive = IsNavigatedTo && IsActive;
            AggregatedTimelineViewModel.IsActive = IsNavigatedTo && IsActive && IsPlaybackMode;
        }

        /// <summary>
        /// Writes through Set rather than the IsPlaybackShowing setter, so recomputing it does not
        /// set IsPlaybackMode again and loop back here.
        /// </summary>
        private void UpdateIsPlaybackShowing()
        {
            Set(IsPlaybackMode && IsPlaybackEnabled, nameof(IsPlaybackShowing));
        }

        /// <summary>
        /// Tree view mode always disables basic navigation. Otherwise only full screen on a tab
        /// that is not navigated to disables it. For example, full screen and navigated to gives
        /// true; full screen and hidden gives false.
        /// </summary>
        private void UpdateIsBasicNavigationEnabled()
        {
            if (IsTreeViewMode)
            {
                IsBasicNavigationEnabled = false;
                return;
            }

            IsBasicNavigationEnabled = !IsFullScreenMode || (IsFullScreenMode && IsNavigatedTo);
        }

        /// <summary>
        /// All six handlers are removed first, so repeated calls never double-subscribe and exactly
        /// one pane's requests drive navigation. Removing a handler that is not attached has no
        /// effect.
        /// </summary>
        private void UpdateTreeViewMode()
        {
            IsTreeViewMode = !IsFullScreenMode && generalUserSettings.IsTreeViewNavigation;

            BasicNavigationViewModel.ViewNavigationRequested -= OnViewNavigationRequested;
            BasicNavigationViewModel.CameraNavigationRequested -= OnCameraNavigationRequested;
            BasicNavigationViewModel.NavigateBackRequested -= OnNavigateBackRequested;
            SidebarNavigationViewModel.ViewNavigationRequested -= OnViewNavigationRequested;
            SidebarNavigationViewModel.CameraNavigationRequested -= OnCameraNavigationRequested;
            SidebarNavigationViewModel.NavigateBackRequested -= OnNavigateBackRequested;

            if (IsTreeViewMode)
            {
                BasicNavigationViewModel.IsSearchOpen = false;
                SidebarNavigationViewModel.ViewNavigationRequested += OnViewNavigationRequested;
                SidebarNavigationViewModel.CameraNavigationRequested += OnCameraNavigationRequested;
                SidebarNavigationViewModel.NavigateBackRequested += OnNavigateBackRequested;
            }
            else
            {
                BasicNavigationViewModel.ViewNavigationRequested += OnViewNavigationRequested;
                BasicNavigationViewModel.CameraNavigationRequested += OnCameraNavigationRequested;
                BasicNavigationViewModel.NavigateBackRequested += OnNavigateBackRequested;
            }

            UpdateIsBasicNavigationEnabled();
        }

        /// <summary>
        /// The alert icon overrides the mode icon whenever either action flag is set.
        /// </summary>
        private void UpdateTabIcon()
        {
            if (IsReceivingLiveViewActions || IsReceivingRecordingActions)
            {
                IconTemplateKey = IconKeys.AlertIconTemplate;
                return;
            }

            IconTemplateKey = IsPlaybackMode ? IconKeys.RecordingsIconTemplate : IconKeys.LiveIconTemplate;
        }

        /// <summary>
        /// The view root can arrive after OnLoaded, so initial navigation is retried here.
        /// </summary>
        private void OnViewRootUpdated(object sender, EventArgs eventArgs)
        {
            TryDoInitialNavigation();
            NotifyAllPropertiesChanged();
        }

        /// <summary>
        /// A user-chosen camera starts a fresh history, so back steps never cross such a choice.
        /// The work runs on a thread-pool task, which is why the history is locked.
        /// </summary>
        private void OnCameraNavigationRequested(object sender, CameraNavigatedEventArgs e)
        {
            System.Threading.Tasks.Task.Run(() =>
            {
                lock(navigationHistory)
                {
                    navigationHistory.Clear();
                }
                Navigate(e.Camera);
            }).FailOnFaulted();
        }

        /// <summary>
        /// Same as camera requests: the history is cleared, then the layout item is shown from a
        /// background task.
        /// </summary>
        private void OnViewNavigationRequested(object sender, ViewNavigatedEventArgs e)
        {
            System.Threading.Tasks.Task.Run(() =>
            {
                lock(navigationHistory)
                {
                    navigationHistory.Clear();
                }
                Navigate(e.LayoutItem);
            }).FailOnFaulted();
        }

        private void OnNavigateBackRequested(object sender, EventArgs eventArgs)
        {
            NavigationHelper.NavigateBack(NavigatedView);
        }

        private void GeneralUserSettingsOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(IGeneralUserSettings.IsTreeViewNavigation))
                UpdateTreeViewMode();
        }

        /// <summary>
        /// Removes the list item whose camera equals each deleted camera; cameras not in the list
        /// are skipped.
        /// </summary>
        private void OnCameraDeleted(object sender, CamerasDeletedEventArgs e)
        {
            foreach (var camera in e.Cameras)
            {
                var cameraItem = Cameras.FirstOrDefault(i => i.Camera == camera);
                if (cameraItem != null)
                    Cameras.Remove(cameraItem);
            }
        }

        /// <summary>
        /// Only cameras the user has access to join the shared list, matching the AccessibleCameras
        /// filter used in OnLoaded.
        /// </summary>
        private void OnCamerasAdded(object sender, CamerasAddedEventArgs e)
        {
            Cameras.AddRange(e.Cameras.Where(c=> c.UserPrivileges.HasAccess).Select(c=> cameraItemProvider(c)));
        }

        private void OnViewUpdated(object sender, EventArgs eventArgs)
        {
            NotifyAllPropertiesChanged();
        }

        private void OnTotalPermissionsChanged(object sender, EventArgs e)
        {
            NotifyAllPropertiesChanged();
        }

        /// <summary>
        /// IsPlaybackEnabled depends on the view's IsContainingCameras, so only that property
        /// triggers a refresh of it and of IsPlaybackShowing.
        /// </summary>
        private void NavigatedViewOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != nameof(NavigatedView.IsContainingCameras))
                return;

            OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsPlaybackEnabled)));
            UpdateIsPlaybackShowing();
        }

        /// <summary>
        /// Only a tab that is both active and navigated to handles hotkeys. Cases that find no
        /// target return without marking the event handled.
        /// </summary>
        private void OnHotKeyTriggered(object sender, HotkeyNavigateEventArgs e)
        {
            if (!IsActive || !IsNavigatedTo)
                return;

            switch(e.Name)
            {
                // In tree view mode the sidebar's selected tab decides between stepping through
                // views in the root and stepping through cameras. In basic mode the basic
                // navigator selects the next entry.
                case HotkeyName.NavigateToNextCameraOrView:

                    if (IsTreeViewMode)
                    {
                        if (SidebarNavigationViewModel.IsViewTabSelected)
                        {
                            var nextView = ViewFindHelper.FindNextView(viewRootService.Root);
                            if (nextView == null)
                                return;

                            Navigate(nextView.LayoutItem);
                            SetViewSelection(nextView.LayoutItem);
                        }
                        else
                        {
                            SidebarNavigationViewModel.NavigateToNextCamera();
                        }
                    }
                    else
                    {
                        BasicNavigationViewModel.SelectNext();
                    }
                    
                    e.SetHandled();
                    break;

                case HotkeyName.NavigateToPreviousCameraOrView:
                    if (IsTreeViewMode)
                    {
                        if (SidebarNavigationViewModel.IsViewTabSelected)
                        {
                            var previousView = ViewFindHelper.FindPreviousView(viewRootService.Root);
                            if (previousView == null)
                                return;

                            Navigate(previousView.LayoutItem);
                            SetViewSelection(previousView.LayoutItem);
                        }
                        else
                        {
                            SidebarNavigationViewModel.NavigateToPreviousCamera();
                        }
                    }
                    else
                    {
                        BasicNavigationViewModel.SelectPrevious();
                    }

                    e.SetHandled();
                    break;

                // The toggle is ignored without recording access, but the key is still marked
                // handled.
                case HotkeyName.TogglePlaybackMode:
                    if (CanAccessRecordings()) 
                        IsPlaybackMode = !IsPlaybackMode;
                    e.SetHandled();

                    break;

                // Both flags move together. If either is set, both are cleared; if neither is set,
                // both are set. For example, live on and recording off turns both off.
                case HotkeyName.ToggleActionTab:
                    var isActionTab = IsReceivingRecordingActions || IsReceivingLiveViewActions;
                    IsReceivingLiveViewActions = !isActionTab;
                    IsReceivingRecordingActions = !isActionTab;
                    e.SetHandled();

                    break;

                // Only cameras in this tab's accessible list can be reached by id.
                case HotkeyName.NavigateToCameraById:
                    var cameraId = (CameraId)e.Parameter;
                    var camera = Cameras.FirstOrDefault(c => new CameraId(c.Camera) == cameraId);
                    if (camera == null)
                        return;

                    Navigate(camera.Camera);
                    SetCameraSelection(camera.Camera);
                    e.SetHandled();
                    break;
                case HotkeyName.NavigateToViewById:
                    var viewId = (ViewId)e.Parameter;
                    var foundView = ViewFindHelper.FindItem(viewId, viewRootService.Root);
                    if (foundView == null)
                        return;

                    Navigate(foundView.LayoutItem);
                    SetViewSelection(foundView.LayoutItem);
                    e.SetHandled();
                    break;
            }
        }

        /// <summary>
        /// Another tab has claimed live view actions, so this tab drops its own flag. The sender
        /// check ignores this tab's own announcement, which would otherwise clear the flag it just
        /// set.
        /// </summary>
        private void OnLiveActionTabChanged(object sender, EventArgs e)
        {
            if (this == sender || !IsReceivingLiveViewActions)
                return;
            IsReceivingLiveViewActions = false;
        }

        private void OnRecordingActionTabChanged(object sender, EventArgs e)
        {
            if (this == sender || !IsReceivingRecordingActions)
                return;
            IsReceivingRecordingActions = false;
        }

        /// <summary>
        /// Sends a UX event naming the mode being shown, but only when telemetry is enabled.
        /// </summary>
        private static void TrackNavigation(bool isPlaybackShowing)
        {
            if (!CA.Core.Telemetring.Telemetry.IsEnabled)
                return;

            CA.Core.Telemetring.Telemetry.Event(
                CA.Core.Telemetring.TelemetryCategory.Ux,
                isPlaybackShowing ? "PlaybackShowing" : "LiveViewShowing");
        }
    }
}
