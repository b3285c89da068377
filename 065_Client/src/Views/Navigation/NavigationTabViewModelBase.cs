/*
 * Base view model for a navigation tab: it tracks the currently navigated view, a back-history of
 * earlier views and a filtered camera list, and it funnels requests from the basic and sidebar
 * navigation models, hotkeys, the aggregated timeline and the breadcrumb bar into one navigation
 * path. Asynchronous requests pass through QueueNavigationAsync, which runs them on the view model
 * service's throttler under a shared cancellation token; they end in Navigate, whose NavigatedView
 * setter sends navigated-to/from notifications and refreshes breadcrumbs, active state and
 * playback flags. OnLoaded attaches the event handlers and OnUnloaded detaches them, with isLoaded
 * deciding whether view and navigation-model events are observed. Initial navigation is retried on
 * load and on each view-root or camera-cache flush until one succeeds. GetTabInfo and ApplyTabInfo
 * round-trip the navigated layout item or camera id so a tab can be restored.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentObservableCollection;
using Telvonex.UI.UIDispatcher;
using CA.Core.Telemetering;
using Client.Application.Settings;
using Client.Common;
using Client.Common.Cache;
using Client.Common.Cache.Cameras;
using Client.Common.Cache.Permission;
using Client.Common.Cache.Views;
using Client.Common.Cameras.Data;
using Client.Common.UI;
using Client.Tabs;
using Client.Tabs.Settings;
using Client.Views.Cameras;
using CameraViewModel = Client.Views.Cameras.CameraViewModel;
using Client.Views.Data;
using Client.Views.Map;
using Client.Views.Navigation.Basic;
using Client.Views.Navigation.Hotkey;
using Client.Views.Navigation.Playback;
using Client.Views.Navigation.Private;
using Client.Views.Navigation.Tree;
using Client.Views.Settings;

namespace Client.Views.Navigation
{
    public abstract class NavigationTabViewModelBase : TabViewModelBase
    {
        /// <summary>
        /// Created once per tab; OnLoaded copies its IsViewNavigationEnabled to the basic
        /// navigation model, and later changes are forwarded by
        /// NavigationConfigurationOnPropertyChanged.
        /// </summary>
        public NavigationConfiguration NavigationConfiguration { get; } = new NavigationConfiguration();

        private readonly INavigationHotkeyService navigationHotkeyService;
        private readonly IDispatcherService dispatcherService;
        private readonly IUserPermissionsCacheService permissionsCacheService;
        private readonly ICameraCacheService cameraCache;
        private readonly IViewCacheService viewCacheService;
        private readonly IViewRootService viewRootService;
        private readonly IViewModelService viewModelService;
        private readonly Func<CameraModel, CameraItemModel> cameraItemProvider;
        /// <summary>
        /// Set by Navigate and by TryDoInitialNavigation; once true, later flush events no longer
        /// pick a start item for this tab.
        /// </summary>
        private bool isInitialNavigationDone;
        /// <summary>
        /// Holds the basic search panel's open state while the tab is in the background so
        /// OnNavigatedTo can restore it.
        /// </summary>
        private bool savedSearchIsOpen;
        /// <summary>
        /// True only between OnLoaded and OnUnloaded; gates whether the navigated view's
        /// PropertyChanged is observed and whether UpdateTreeViewMode attaches navigation-model
        /// handlers.
        /// </summary>
        private bool isLoaded;
        /// <summary>
        /// Views to return to, most recent last. It is also its own lock because it is modified
        /// from Task.Run handlers as well as from UI-driven calls.
        /// </summary>
        private readonly IList<ViewBase> navigationHistory = new List<ViewBase>();
        /// <summary>
        /// Shared by queued navigations; a forced queue call cancels and replaces it, and
        /// OnUnloaded cancels it and sets it to null.
        /// </summary>
        private CancellationTokenSource navigationCts;

        public ICommand ReplaceCommand { get; }
        /// <summary>
        /// This same instance is handed to the sidebar and basic navigation models, so the cache
        /// event handlers below update both panels at once.
        /// </summary>
        public ConcurrentObservableCollection<CameraItemModel> Cameras { get; }

        #region Properties

        public override Guid TabId
        {
            get { return Get<Guid>(); }
            set
            {
                Set(value);
                // Mirrors the id to the timeline so it stays tied to this tab.
                AggregatedTimelineViewModel.TabId = value;
            }
        }

        public override Guid TabGroupId
        {
            get { return Get<Guid>(); }
            set
            {
                Set(value);
                // Mirrors the group id to the timeline in the same way as TabId.
                AggregatedTimelineViewModel.TabGroupId = value;
            }
        }

        public bool IsTreeMode
        {
            get { return Get<bool>(); }
            private set { Set(value); }
        }

        public object TargetItem
        {
            get { return Get<object>(); }
            set { Set(value); }
        }

        public bool IsBasicMode
        {
            get { return Get<bool>(); }
            private set { Set(value); }
        }

        public DragOverModel DragOverModel
        {
            get => Get<DragOverModel>();
            set => Set(value);
        }

        public IGeneralUserSettings GeneralUserSettings { get; }

        public IBreadcrumbBarViewModel BreadcrumbBarViewModel { get; }

        public ObservableCollection<MenuItemViewModel> MenuItems
        {
            get { return Get<ObservableCollection<MenuItemViewModel>>(); }
            set { Set(value); }
        }

        public ObservableCollection<MenuItemViewModel> TabMenuItems
        {
            get { return Get<ObservableCollection<MenuItemViewModel>>(); }
            set { Set(value); }
        }

        public override bool IsNavigatedTo
        {
            get { return Get<bool>(); }
            // Together with IsActive this decides, in UpdateIsActive, whether the navigated view
            // and timeline count as active.
            set
            {
                Set(value);
                UpdateIsActive();
            }
        }

        public override bool IsActive
        {
            get { return Get<bool>(); }
            set
            {
                Set(value);
                UpdateIsActive();
            }
        }
        
        /// <summary>
        /// Recomputed on every read and not raised by its own inputs, so
        /// NavigatedViewOnPropertyChanged raises it when the view's IsContainingCameras changes.
        /// </summary>
        public bool IsPlaybackEnabled => CanAccessRecordings();

        public bool IsPlaybackShowing
        {
            get { return Get<bool>(); }
            // Setting this also switches playback mode and records telemetry. The mode setter then
            // recomputes this value through UpdateIsPlaybackShowing, which writes the backing
            // value without re-entering this setter; for example, setting true on a view without
            // cameras leaves IsPlaybackMode true but IsPlaybackShowing false.
            set
            {
                Set(value);
                IsPlaybackMode = value;
                TrackNavigation(value);
            }
        }

        public virtual bool IsPlaybackMode
        {
            get { return Get<bool>(); }
            // Pushes the mode to the navigated view and the timeline, then recomputes
            // IsPlaybackShowing and active state, which both depend on it.
            set
            {
                Set(value);
                if (NavigatedView != null)
                {
                    NavigatedView.IsPlaybackMode = value;
                }
                UpdateIsPlaybackShowing();
                UpdateIsActive();
                AggregatedTimelineViewModel.IsPlaybackMode = value;
            }
        }

        public IAggregatedTimelineViewModel AggregatedTimelineViewModel { get; }
        public ISidebarNavigationViewModel SidebarNavigationViewModel { get; }
        public IBasicNavigationViewModel BasicNavigationViewModel { get; }

        /// <summary>
        /// Turned on by TryDoInitialNavigation and turned off by Navigate at ContextIdle priority
        /// once the first view is shown.
        /// </summary>
        public virtual bool IsLoadingInitialView
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }
        
        /// <summary>
        /// InitialLayoutItem and InitialCamera are object forms of the start item; in
        /// TryDoInitialNavigation the id forms (filled by ApplyTabInfo) take precedence when set.
        /// </summary>
        public LayoutItem InitialLayoutItem { get; set; }
        public CameraModel InitialCamera { get; set; }
        public Tuple<ServerId, int> InitialLayoutItemId { get; set; }
        public CameraId InitialCameraId { get; set; }

        public virtual ViewBase NavigatedView
        {
            get { return Get<ViewBase>(); }
            set
            {
                // A null value is ignored, so once a view is shown this property cannot be
                // cleared.
                if (value == null)
                {
                    return;
                }

                // The old view's handler is detached before the switch so its later changes no
                // longer reach this tab.
                if (NavigatedView != null)
                {
                    NavigatedView.PropertyChanged -= NavigatedViewOnPropertyChanged;
                }

                // Only a visible tab moves the activation to the new view; in a background tab the
                // new view is told it is navigated from, so it starts inactive.
                if (IsNavigatedTo)
                {
                    NavigatedView?.OnNavigatedFrom(true);
                    value.OnNavigatedTo(true);
                }
                else
                {
                    value.OnNavigatedFrom(true);
                }

                // Before OnLoaded no handler is attached here; OnLoaded attaches it to whatever
                // view is current at that time.
                if (isLoaded)
                {
                    value.PropertyChanged += NavigatedViewOnPropertyChanged;
                }

                // The service is told about the new view before the property changes, so listeners
                // of this property already see the service pointing at it.
                viewModelService.ChangeCurrentView(value);
                Set(value);

                lock (navigationHistory)
                {
                    // The breadcrumb bar receives a snapshot of the history, taken under the lock,
                    // together with the new current view.
                    BreadcrumbBarViewModel.Refresh(value, navigationHistory.ToList());
                }

                UpdateIsActive();
                UpdateIsPlaybackShowing();
                NotifyAllPropertiesChanged();
                Log.Info("Navigated to: {0}", value.LayoutItem?.ViewFrame?.Name);
            }
        }
        #endregion

        protected NavigationTabViewModelBase(
            INavigationHotkeyService navigationHotkeyService,
            IAggregatedTimelineViewModel aggregatedTimelineViewModel,
            IDispatcherService dispatcherService,
            IUserPermissionsCacheService permissionsCacheService,
            ICameraCacheService cameraCache,
            IViewCacheService viewCacheService,
            IBasicNavigationViewModel basicNavigationViewModel,
            ISidebarNavigationViewModel sidebarNavigationViewModel,
            IViewRootService viewRootService,
            IViewModelService viewModelService,
            Func<CameraModel, CameraItemModel> cameraItemProvider,
            IBreadcrumbBarViewModel breadcrumbBarViewModel,
            IGeneralUserSettings generalUserSettings)
        {
            this.navigationHotkeyService = navigationHotkeyService;
            this.dispatcherService = dispatcherService;
            this.permissionsCacheService = permissionsCacheService;
            this.cameraCache = cameraCache;
            this.viewCacheService = viewCacheService;
            this.viewRootService = viewRootService;
            this.viewModelService = viewModelService;
            this.cameraItemProvider = cameraItemProvider;
            GeneralUserSettings = generalUserSettings;
            BreadcrumbBarViewModel = breadcrumbBarViewModel;
            AggregatedTimelineViewModel = aggregatedTimelineViewModel;
            BasicNavigationViewModel = basicNavigationViewModel;
            SidebarNavigationViewModel = sidebarNavigationViewModel;
            // Both navigation panels show the same view tree root from the view root service.
            BasicNavigationViewModel.RootItem = viewRootService.Root;
            SidebarNavigationViewModel.RootItem = viewRootService.Root;
            // Closing the timeline only leaves playback mode; the mode setter propagates that to
            // the view and timeline.
            AggregatedTimelineViewModel.CloseCommand = new RelayCommand(() => { IsPlaybackMode = false; });
            Cameras = new ConcurrentObservableCollection<CameraItemModel>();
            SidebarNavigationViewModel.Cameras = Cameras;
            BasicNavigationViewModel.Cameras = Cameras;
            MenuItems = new ObservableCollection<MenuItemViewModel>();
            TabMenuItems = new ObservableCollection<MenuItemViewModel>();
            DragOverModel = new DragOverModel();
            // Replacement is queued without forced cancel, so it does not drop navigations already
            // waiting in the throttler.
            ReplaceCommand = new RelayCommandAsync(o => QueueNavigationAsync(() => ReplaceAsync(o as ReplaceData)));
        }

        public override void OnNavigatedFrom()
        {
            base.OnNavigatedFrom();
            // The search panel is closed while the tab is hidden and its state saved for
            // OnNavigatedTo.
            savedSearchIsOpen = BasicNavigationViewModel.IsSearchOpen;
            BasicNavigationViewModel.IsSearchOpen = false;
            UpdateIsBasicNavigationEnabled();

            // isInitial is captured now because the dispatched callback runs later at ContextIdle,
            // when isLoaded may have changed; NavigatedView is read at that later time, so a view
            // swapped meanwhile is the one notified.
            var isInitial = !isLoaded;
            dispatcherService.BeginDispatchOnUIThread(() => NavigatedView?.OnNavigatedFrom(isInitial), DispatcherPriority.ContextIdle);
        }

        public override void OnNavigatedTo()
        {
            base.OnNavigatedTo();
            BasicNavigationViewModel.IsSearchOpen = savedSearchIsOpen;
            UpdateIsBasicNavigationEnabled();

            var isInitial = !isLoaded;
            // Same deferred notification as OnNavigatedFrom, for the view current when the
            // callback runs.
            dispatcherService.BeginDispatchOnUIThread(() => NavigatedView?.OnNavigatedTo(isInitial), DispatcherPriority.ContextIdle);
        }

        public override void OnTabAdded()
        {
            base.OnTabAdded();
            // Flushes of either cache raise a Name change so the tab title can update even while
            // the tab is not loaded; the direct call below raises it once right away.
            this.viewCacheService.FlushPerformed += OnUpdateTabNameWhileInBackground;
            this.cameraCache.FlushPerformed += OnUpdateTabNameWhileInBackground;
            OnUpdateTabNameWhileInBackground(this, EventArgs.Empty);
        }

        public override void OnTabRemoved()
        {
            base.OnTabRemoved();
            this.viewCacheService.FlushPerformed -= OnUpdateTabNameWhileInBackground;
            this.cameraCache.FlushPerformed -= OnUpdateTabNameWhileInBackground;
        }

        public override TabInfo GetTabInfo()
        {
            var info = base.GetTabInfo();
            // Without a navigated layout item the stored initial ids are written back, so a tab
            // that was never shown still keeps its restore target; with neither set, only the base
            // info is returned.
            if (NavigatedView?.LayoutItem == null)
            {
                if (InitialLayoutItemId != null)
                {
                    info.ServerId = (Guid)InitialLayoutItemId.Item1;
                    info.LayoutItemId = InitialLayoutItemId.Item2;
                }
                else if (InitialCameraId != null)
                {
                    info.ServerId = (Guid)InitialCameraId.ServerId;
                    info.CameraId = InitialCameraId.DatabaseId;
                }
            }
            else
            {
                // A layout item id is preferred; the camera id is written only when the layout
                // item has no id and shows a camera frame with a camera id.
                info.ServerId = (Guid)NavigatedView.LayoutItem.ServerId;
                var cameraViewFrame = NavigatedView.LayoutItem.ViewFrame as CameraViewFrame;
                if (NavigatedView.LayoutItem.Id.HasValue)
                {
                    info.LayoutItemId = NavigatedView.LayoutItem.Id.Value;
                }
                else if (cameraViewFrame != null)
                {
                    if (cameraViewFrame.CameraId.HasValue)
                    {
                        info.CameraId = cameraViewFrame.CameraId.Value;
                    }
                }
            }

            return info;
        }

        public override void ApplyTabInfo(TabInfo info)
        {
            base.ApplyTabInfo(info);
            // Negative ids mean "not set", and the layout item wins when both are set; for example
            // LayoutItemId -1 and CameraId 12 give InitialCameraId for camera 12 on that server.
            if (info.LayoutItemId >= 0)
            {
                InitialLayoutItemId = new Tuple<ServerId, int>((ServerId)info.ServerId, info.LayoutItemId);
            }
            else if (info.CameraId >= 0)
            {
                InitialCameraId = new CameraId(info.CameraId, (ServerId)info.ServerId);
            }

            // Raises Name so bindings reread the tab name after the restore ids change.
            this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(this.Name)));
        }

        public override void OnLoaded()
        {
            base.OnLoaded();

            // Must be set before UpdateTreeViewMode at the end, which attaches navigation-model
            // handlers only when loaded.
            isLoaded = true;

            BasicNavigationViewModel.IsViewNavigationEnabled = this.NavigationConfiguration.IsViewNavigationEnabled;

            this.viewRootService.Subscribe();
            if (this.NavigationConfiguration.IsAutomaticUpdateOfNavigatedViewEnabled)
            {
                this.viewModelService.Subscribe();
            }

            // The camera list is rebuilt from the cache only if a server has already flushed,
            // applying the configured filter (no filter admits every camera); otherwise it is left
            // unchanged.
            if (this.cameraCache.IsAnyServerFlushed())
            {
                this.Cameras.Clear();
                this.Cameras.AddRange(
                    from camera in this.cameraCache.AccessibleCameras
                    where this.NavigationConfiguration.CameraFilter?.Invoke(camera) ?? true
                    select this.cameraItemProvider(camera));
            }

            // Attempted before the cache and root events are attached; if it cannot pick a start
            // item yet, those flush events retry it.
            TryDoInitialNavigation();

            permissionsCacheService.TotalPermissionsChanged += OnTotalPermissionsChanged;
            cameraCache.CamerasAdded += OnCamerasAdded;
            cameraCache.CameraDeleted += OnCameraDeleted;
            cameraCache.CamerasChanged += OnCamerasChanged;
            cameraCache.FlushPerformed += CameraCacheOnFlushPerformed;

            viewRootService.ViewRootUpdated += OnViewRootUpdated;
            viewModelService.ViewUpdated += OnViewUpdated;
            navigationHotkeyService.HotKeyTriggered += OnHotKeyTriggered;
            AggregatedTimelineViewModel.NavigateToCameraRequest += OnNavigateToCameraRequest;
            BreadcrumbBarViewModel.RequestNavigateBackTo += OnRequestNavigateBackTo;

            this.NavigationConfiguration.PropertyChanged += this.NavigationConfigurationOnPropertyChanged;

            // Covers a view that was navigated to before loading, when the NavigatedView setter
            // skipped attaching this handler.
            if (NavigatedView != null)
            {
                NavigatedView.PropertyChanged += NavigatedViewOnPropertyChanged;
            }

            // Reapplies the current mode now that isLoaded is true, which attaches the handlers of
            // the active navigation model.
            UpdateTreeViewMode(IsTreeMode, true);
        }

        public override void OnUnloaded()
        {
            base.OnUnloaded();

            isLoaded = false;

            // Handlers for both navigation models are removed regardless of the current mode,
            // since UpdateTreeViewMode may have attached either set.
            viewModelService.Unsubscribe();
            viewRootService.Unsubscribe();
            permissionsCacheService.TotalPermissionsChanged -= OnTotalPermissionsChanged;
            cameraCache.CamerasAdded -= OnCamerasAdded;
            cameraCache.CameraDeleted -= OnCameraDeleted;
            cameraCache.CamerasChanged -= OnCamerasChanged;
            cameraCache.FlushPerformed -= CameraCacheOnFlushPerformed;
            SidebarNavigationViewModel.ViewNavigationRequested -= OnViewNavigationRequested;
            SidebarNavigationViewModel.CameraNavigationRequested -= OnCameraNavigationRequested;
            SidebarNavigationViewModel.NavigateBackRequested -= OnNavigateBackRequested;
            SidebarNavigationViewModel.DoubleClick -= OnDoubleClick;
            BasicNavigationViewModel.ViewNavigationRequested -= OnViewNavigationRequested;
            BasicNavigationViewModel.CameraNavigationRequested -= OnCameraNavigationRequested;
            BasicNavigationViewModel.NavigateBackRequested -= OnNavigateBackRequested;
            BasicNavigationViewModel.DoubleClick -= OnDoubleClick;
            viewRootService.ViewRootUpdated -= OnViewRootUpdated;
            viewModelService.ViewUpdated -= OnViewUpdated;
            navigationHotkeyService.HotKeyTriggered -= OnHotKeyTriggered;
            AggregatedTimelineViewModel.NavigateToCameraRequest -= OnNavigateToCameraRequest;
            BreadcrumbBarViewModel.RequestNavigateBackTo -= OnRequestNavigateBackTo;

            this.NavigationConfiguration.PropertyChanged -= this.NavigationConfigurationOnPropertyChanged;

            if (NavigatedView != null)
            {
                NavigatedView.PropertyChanged -= NavigatedViewOnPropertyChanged;
            }

            // Pending queued navigations are cancelled and the source dropped; the next
            // QueueNavigationAsync call creates a new one.
            navigationCts?.Cancel();
            navigationCts?.Dispose();
            navigationCts = null;
        }

        public bool CanGoBack()
        {
            lock (navigationHistory)
            {
                return navigationHistory.Any();
            }
        }

        /// <summary>
        /// Unwinds the history to a target view, by default the most recent entry. Entries are
        /// popped from the end, each getting NavigationHelper.NavigateBack, until the target itself
        /// is popped; for history [A, B, C] and target B, C and B are removed, leaving [A], and B
        /// is navigated to. Returns false without changes if the target is not in the history.
        /// </summary>
        public bool GoBack(ViewBase viewBase = null)
        {
            ViewBase navigatedView = null;
            lock (navigationHistory)
            {
                viewBase = viewBase ?? navigationHistory.LastOrDefault();
                if (viewBase == null || !navigationHistory.Any() || !navigationHistory.Contains(viewBase))
                {
                    return false;
                }

                while (navigationHistory.Any())
                {
                    navigatedView = navigationHistory.Last();
                    NavigationHelper.NavigateBack(navigatedView);
                    navigationHistory.RemoveAt(navigationHistory.Count - 1);
                    if (navigatedView == viewBase)
                    {
                        break;
                    }
                }

                BreadcrumbBarViewModel.Refresh(navigatedView, navigationHistory.ToList());
            }

            // Called outside the lock and without remember, so the view being left is not pushed
            // back onto the history.
            Navigate(navigatedView);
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

        public Task NavigateAsync(LayoutItem layoutItem, bool remember = false)
        {
            // Forced cancel: a new request drops earlier queued navigations that have not started
            // yet.
            return QueueNavigationAsync(() => NavigateInternalAsync(layoutItem, remember), true);
        }

        public Task NavigateAsync(CameraModel camera, bool remember = false)
        {
            return QueueNavigationAsync(() => NavigateInternalAsync(camera, remember), true);
        }

        /// <summary>
        /// Synchronous final step of every navigation. Returns early for null or a view that
        /// IsSameAs the current one.
        /// </summary>
        public void Navigate(ViewBase viewBase, bool remember = false)
        {
            if (viewBase == null || viewBase.IsSameAs(NavigatedView))
            {
                return;
            }

            if (viewBase is CameraViewModel cameraView)
            {
                cameraView.IsSelected = true;
            }
            else if (viewBase is MapViewModel mapView)
            {
                mapView.IsSelected = true;
            }

            // With remember, the current view is pushed so GoBack can return to it.
            if (remember && NavigatedView != null)
            {
                lock (navigationHistory)
                {
                    navigationHistory.Add(NavigatedView);
                }
            }

            // A derived class can veto; the navigation panels are then reset to show the current
            // view as selected again.
            if (OnNavigatingToView(viewBase) == false)
            {
                ResetSelection();
                return;
            }


            // Visibility and playback mode are applied before the NavigatedView setter so the view
            // is already in the right mode when it receives OnNavigatedTo.
            viewBase.Visibility = Visibility.Visible;
            viewBase.IsPlaybackMode = IsPlaybackMode;
            NavigatedView = viewBase;
            // Marks initial navigation as done so later flushes do not override an explicit
            // navigation.
            isInitialNavigationDone = true;

            if (IsLoadingInitialView)
            {
                // Cleared at ContextIdle priority so the loading state lasts until the dispatcher
                // reaches idle work.
                dispatcherService.BeginDispatchOnUIThread(
                    () => { IsLoadingInitialView = false; },
                    DispatcherPriority.ContextIdle);
            }
        }

        /// <summary>
        /// Runs a navigation through the view model service's throttler at normal priority. A
        /// forced call cancels and replaces the shared token source; otherwise the existing one is
        /// reused or created. The token is checked when the throttler starts the work and also
        /// passed to Task.Run, so a request superseded while waiting completes without running.
        /// </summary>
        protected Task QueueNavigationAsync(Func<Task> function, bool forceCancel = false)
        {
            if (forceCancel)
            {
                navigationCts?.Cancel();
                navigationCts?.Dispose();
                navigationCts = new CancellationTokenSource();
            }
            else if(navigationCts == null)
            {
                navigationCts = new CancellationTokenSource();
            }
            var ct = navigationCts.Token;

            return viewModelService.Throttler.Run(() =>
            {
                if (ct.IsCancellationRequested)
                {
                    return Task.CompletedTask;
                }
                
                return Task.Run(function, ct);
            }, TaskPriority.Normal);
        }

        /// <summary>
        /// Hook for derived classes; returning false vetoes the navigation in Navigate.
        /// </summary>
        protected virtual bool OnNavigatingToView(ViewBase view)
        {
            return true;
        }

        protected virtual void OnHotKeyTriggered(object sender, Application.Hotkey.HotkeyEventArgs e)
        {
            // Each handled case calls SetHandled; the early returns leave the event unhandled when
            // there is nothing to navigate to.
            switch (e.Name)
            {
                case Application.Hotkey.Settings.HotkeyName.NavigateToNextCameraOrView:
                    // Tree mode uses the sidebar: on the view tab the next view is searched in the
                    // root, otherwise the sidebar moves to the next camera. Basic mode moves its
                    // own selection instead.
                    if (IsTreeMode)
                    {
                        if (SidebarNavigationViewModel.IsViewTabSelected)
                        {
                            var viewItemModel = ViewFindHelper.FindNextView(viewRootService.Root);
                            if (viewItemModel == null)
                            {
                                return;
                            }
                            // Navigation runs in the background while the panel selection is
                            // updated at once without waiting for it.
                            NavigateAsync(viewItemModel.LayoutItem).FailOnFaulted();
                            SetViewSelection(viewItemModel.LayoutItem);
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
                case Application.Hotkey.Settings.HotkeyName.NavigateToPreviousCameraOrView:
                    if (IsTreeMode)
                    {
                        if (SidebarNavigationViewModel.IsViewTabSelected)
                        {
                            var viewItemModel = ViewFindHelper.FindPreviousView(viewRootService.Root);
                            if (viewItemModel == null)
                            {
                                return;
                            }
                            NavigateAsync(viewItemModel.LayoutItem).FailOnFaulted();
                            SetViewSelection(viewItemModel.LayoutItem);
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
                case Application.Hotkey.Settings.HotkeyName.NavigateToCameraById:
                    // The hotkey parameter is expected to be a CameraId; the camera is looked up
                    // only among this tab's filtered camera list.
                    var cameraId = (CameraId)e.Parameter;
                    var camera = this.Cameras.FirstOrDefault(c => new CameraId(c.Camera) == cameraId);
                    if (camera == null)
                    {
                        return;
                    }
                    NavigateAsync(camera.Camera).FailOnFaulted();
                    SetCameraSelection(camera.Camera);
                    e.SetHandled();
                    break;
                case Application.Hotkey.Settings.HotkeyName.NavigateToViewById:
                    // View hotkeys are ignored entirely when the configuration disables view
                    // navigation.
                    if (!this.NavigationConfiguration.IsViewNavigationEnabled)
                    {
                        return;
                    }
                    var viewId = (ViewId)e.Parameter;
                    var viewItem = ViewFindHelper.FindItem(viewId, viewRootService.Root);
                    if (viewItem == null)
                    {
                        return;
                    }
                    NavigateAsync(viewItem.LayoutItem).FailOnFaulted();
                    SetViewSelection(viewItem.LayoutItem);
                    e.SetHandled();
                    break;
            }
        }

        protected virtual void NavigatedViewOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // Expanding or collapsing the view changes what the breadcrumb bar should show.
                case "IsExpanded":
                    UpdateNavigation(NavigatedView);
                    break;
                case "IsContainingCameras":
                    // IsPlaybackEnabled depends on the view containing cameras, so it is raised
                    // and IsPlaybackShowing recomputed.
                    OnPropertyChanged(new PropertyChangedEventArgs(nameof(this.IsPlaybackEnabled)));
                    UpdateIsPlaybackShowing();
                    break;
            }
        }

        protected void UpdateTreeViewMode(bool isTreeMode, bool forceBasicIfFullscreen = true)
        {
            // Full screen forces basic mode unless forceBasicIfFullscreen is false; for example
            // isTreeMode true in full screen with the default gives IsTreeMode false.
            IsTreeMode = (!forceBasicIfFullscreen || !IsFullScreenMode) && isTreeMode;

            // All handlers of both models are removed first so none is ever attached twice and
            // only the active model's requests drive navigation.
            BasicNavigationViewModel.ViewNavigationRequested -= OnViewNavigationRequested;
            BasicNavigationViewModel.CameraNavigationRequested -= OnCameraNavigationRequested;
            BasicNavigationViewModel.NavigateBackRequested -= OnNavigateBackRequested;
            BasicNavigationViewModel.DoubleClick -= OnDoubleClick;
            SidebarNavigationViewModel.ViewNavigationRequested -= OnViewNavigationRequested;
            SidebarNavigationViewModel.CameraNavigationRequested -= OnCameraNavigationRequested;
            SidebarNavigationViewModel.NavigateBackRequested -= OnNavigateBackRequested;
            SidebarNavigationViewModel.DoubleClick -= OnDoubleClick;

            // Before loading only the mode flag changes; OnLoaded calls this again to attach
            // handlers.
            if (!isLoaded)
            {
                return;
            }

            if (IsTreeMode)
            {
                // Entering tree mode closes the basic search panel.
                BasicNavigationViewModel.IsSearchOpen = false;
                SidebarNavigationViewModel.ViewNavigationRequested += OnViewNavigationRequested;
                SidebarNavigationViewModel.CameraNavigationRequested += OnCameraNavigationRequested;
                SidebarNavigationViewModel.NavigateBackRequested += OnNavigateBackRequested;
                SidebarNavigationViewModel.DoubleClick += OnDoubleClick;
            }
            else
            {
                BasicNavigationViewModel.ViewNavigationRequested += OnViewNavigationRequested;
                BasicNavigationViewModel.CameraNavigationRequested += OnCameraNavigationRequested;
                BasicNavigationViewModel.NavigateBackRequested += OnNavigateBackRequested;
                BasicNavigationViewModel.DoubleClick += OnDoubleClick;
            }

            UpdateIsBasicNavigationEnabled();
        }

        /// <summary>
        /// Hook for derived classes; the base does nothing on double click.
        /// </summary>
        protected virtual void OnDoubleClick(object sender, DoubleClickEventArgs e)
        {
        }

        protected virtual void ResetSelection()
        {
            // A camera view whose layout item IsNewDatabaseModel is re-selected as a camera; any
            // other current view is re-selected as a view.
            if (NavigatedView is CameraViewModel navigatedCameraView && NavigatedView?.LayoutItem.IsNewDatabaseModel() == true)
            {
                SetCameraSelection(navigatedCameraView.ViewFrame.Camera);
            }
            else if(NavigatedView != null)
            {
                SetViewSelection(NavigatedView.LayoutItem);
            }
        }

        protected virtual async Task ReplaceAsync(ReplaceData data)
        {
            // Null data and folder items are ignored.
            if (data == null || data.ViewItem?.ViewFrame is FolderViewFrame)
            {
                return;
            }

            // Replacing the shown view navigates to the replacement directly, using the first
            // non-null source in the order Camera, ViewItem, MapItem, ViewBase, ViewFrame.
            if (data.ViewToReplace == NavigatedView)
            {
                if (data.Camera != null)
                {
                    await NavigateInternalAsync(data.Camera);
                }
                else if (data.ViewItem != null)
                {
                    await NavigateInternalAsync(data.ViewItem.LayoutItem);
                }
                else if (data.MapItem != null)
                {
                    await NavigateInternalAsync(data.MapItem.LayoutItem);
                }
                else if (data.ViewBase != null)
                {
                    Navigate(data.ViewBase);
                }
                else if (data.ViewFrame != null)
                {
                    await NavigateInternalAsync(data.ViewFrame);
                }
            }
            else
            {
                // Any other view is replaced by the service, after which all properties are raised
                // so bindings reread state.
                await viewModelService.ReplaceAsync(data);
                NotifyAllPropertiesChanged();
            }
        }

        /// <summary>
        /// Wraps a bare view frame in a layout item so it can use the layout-item navigation path.
        /// </summary>
        protected static ViewGroupLayoutItem CreateViewFrameLayoutItem(ViewFrame viewFrame)
        {
            return new ViewGroupLayoutItem(viewFrame, 0);
        }

        protected static ViewGroupLayoutItem CreateCameraLayoutItem(CameraModel camera)
        {
            // Builds a camera view frame named after the camera, wrapped in a new layout item, so
            // a camera can use the layout-item navigation path.
            var cameraViewFrame = new CameraViewFrame(camera.ServerId) {Camera = camera, Name = camera.Name};
            return new ViewGroupLayoutItem(cameraViewFrame, 0);
        }

        protected virtual void UpdateIsActive()
        {
            if (NavigatedView != null)
            {
                // A view is active only while the tab is both navigated to and active.
                NavigatedView.IsActive = IsNavigatedTo && IsActive;
            }

            // The timeline additionally needs playback mode.
            AggregatedTimelineViewModel.IsActive = IsNavigatedTo && IsActive && IsPlaybackMode;
        }

        protected void UpdateIsPlaybackShowing()
        {
            // Writes IsPlaybackShowing through the base Set by name rather than its setter, so no
            // telemetry is recorded and IsPlaybackMode is not touched.
            Set(IsPlaybackMode && IsPlaybackEnabled, nameof(IsPlaybackShowing));
        }

        #region Priovate Methods

        private async Task NavigateInternalAsync(LayoutItem layoutItem, bool remember = false)
        {
            // Skipped when the layout item is the same one the current view shows.
            if (layoutItem == null || NavigatedView?.LayoutItem == layoutItem)
            {
                return;
            }

            // The service provides the view model for this layout item and tab, then Navigate
            // makes it current.
            var viewBase = await viewModelService.ProvideAsync(layoutItem, null, TabId);
            Navigate(viewBase, remember);
        }

        private async Task NavigateInternalAsync(ViewFrame viewFrame, bool remember = false)
        {
            await NavigateInternalAsync(CreateViewFrameLayoutItem(viewFrame), remember);
        }

        private async Task NavigateInternalAsync(CameraModel camera, bool remember = false)
        {
            // Skipped when a camera view already shows this camera; this check matters because
            // each call below builds a new layout item, which the layout-item overload would never
            // see as the current one.
            if (NavigatedView is CameraViewModel cameraViewBase && cameraViewBase.ViewFrame?.Camera == camera)
            {
                return;
            }

            await NavigateInternalAsync(CreateCameraLayoutItem(camera), remember);
        }

        private void UpdateNavigation(ViewBase navigatedView)
        {
            if (navigationHistory == null)
            {
                return;
            }

            lock (navigationHistory)
            {
                BreadcrumbBarViewModel.Refresh(navigatedView, navigationHistory.ToList());
            }
        }

        private void OnRequestNavigateBackTo(object sender, EventArgs<ViewBase> e)
        {
            if (e.Data == null)
            {
                return;
            }

            // NavigateBack is applied to the current view first; if that succeeds and the current
            // view is the requested one, the history is left alone, otherwise it is unwound to the
            // requested view.
            if (NavigationHelper.NavigateBack(NavigatedView) && NavigatedView == e.Data)
            {
                return;
            }

            GoBack(e.Data);
        }

        private bool CanAccessRecordings()
        {
            // Playback needs both the recorded-video permission and a navigated view containing
            // cameras; without a view it is false.
            return permissionsCacheService.TotalPermissions.CanAccessRecordedVideo
                && (NavigatedView?.IsContainingCameras ?? false);
        }

        private void UpdateIsBasicNavigationEnabled()
        {
            if (IsTreeMode)
            {
                IsBasicMode = false;
            }
            else
            {
                // Outside tree mode basic navigation shows unless the tab is full screen and not
                // navigated to; for example full screen and navigated to gives true.
                IsBasicMode = !IsFullScreenMode || (IsFullScreenMode && IsNavigatedTo);
            }
        }

        /// <summary>
        /// Picks and starts the first navigation once. Does nothing if already done or if the
        /// configuration disables initial navigation. If nothing usable is found,
        /// isInitialNavigationDone stays false so the next root or camera flush tries again.
        /// </summary>
        private void TryDoInitialNavigation()
        {
            if (isInitialNavigationDone)
            {
                return;
            }

            if (!NavigationConfiguration.IsNavigatingToIntialView)
            {
                return;
            }

            LayoutItem layoutItem = null;
            var initialIdSet = InitialLayoutItemId != null
                    || InitialLayoutItem != null
                    || InitialCameraId != null
                    || InitialCamera != null;

            var viewRootIsFlushed = viewRootService.IsFlushed;
            // A layout item is considered only when view navigation is enabled; with no initial
            // item set and a flushed root, the first non-folder item of the tree is used,
            // otherwise the stored id is looked up or InitialLayoutItem is used.
            if (NavigationConfiguration.IsViewNavigationEnabled)
            {
                if (!initialIdSet && viewRootIsFlushed)
                {
                    // The first view is only navigated to if the view root is flushed and no initial item was set.
                    layoutItem = FindFirstChild(viewRootService.Root);
                }
                else
                {
                    layoutItem = InitialLayoutItemId?.Item2 is int
                        ? FindLayoutItem(InitialLayoutItemId.Item2, InitialLayoutItemId.Item1)
                        : InitialLayoutItem;
                }
            }

            // The item is rejected if it shows a camera frame with no camera or the null camera,
            // or if its frame denies access; the camera branch below then runs.
            if (layoutItem != null && !(layoutItem.ViewFrame is CameraViewFrame cameraFrame && (cameraFrame.Camera == null || cameraFrame.Camera == CameraModel.NullCamera)) && layoutItem.ViewFrame.HasAccess)
            {
                IsLoadingInitialView = true;
                // Marked done before starting so flush events arriving during the navigation do
                // not start another one.
                isInitialNavigationDone = true;
                NavigateAsync(layoutItem).FailOnFaulted();
                SetViewSelection(layoutItem);

                return;
            }

            // Camera fallback: with no initial item and a flushed root, the first accessible,
            // filtered camera by name; with InitialCameraId, the matching accessible camera;
            // otherwise InitialCamera. For example, an InitialLayoutItemId that is not found and
            // no camera ids yields InitialCamera, which may be null.
            var camera = !initialIdSet && viewRootIsFlushed
                ? this.cameraCache.AccessibleCameras.Where(c => this.NavigationConfiguration.CameraFilter?.Invoke(c) ?? true).OrderBy(c => c.Name).FirstOrDefault()
                : InitialCameraId != null
                    ? this.cameraCache.AccessibleCameras.Where(c => this.NavigationConfiguration.CameraFilter?.Invoke(c) ?? true)
                        .OrderBy(c => c.Name)
                        .FirstOrDefault(c => new CameraId(c) == InitialCameraId)
                    : InitialCamera;
            if (camera == null || camera.HasNoAccess)
            {
                return;
            }

            IsLoadingInitialView = true;
            isInitialNavigationDone = true;
            NavigateAsync(camera).FailOnFaulted();
            SetCameraSelection(camera);
        }

        private LayoutItem FindLayoutItem(int id, ServerId serverId)
        {
            // The first server node whose frame matches the server id, or has ServerId.Empty, is
            // searched for the layout item id.
            var serverItem = viewRootService.Root.Children
                .FirstOrDefault(server => server.ViewFrame?.ServerId == serverId || server.ViewFrame?.ServerId == ServerId.Empty);
            return serverItem?.LayoutItem?.FindById(id, null);
        }

        /// <summary>
        /// Depth-first pre-order search: folder and root frames are descended into, and the first
        /// item with any other frame is returned; null when none exists.
        /// </summary>
        private static LayoutItem FindFirstChild(ViewItemModel parent)
        {
            if (parent == null)
            {
                return null;
            }

            if (parent.LayoutItem?.ViewFrame != null && !(parent.LayoutItem?.ViewFrame is FolderViewFrame) && !(parent.LayoutItem?.ViewFrame is RootViewFrame))
            {
                return parent.LayoutItem;
            }

            return parent.Children.Select(FindFirstChild).FirstOrDefault(item => item != null);
        }

        private void OnViewRootUpdated(object sender, EventArgs eventArgs)
        {
            // A root update may make the initial item findable, so initial navigation is retried
            // before all properties are raised.
            TryDoInitialNavigation();

            NotifyAllPropertiesChanged();
        }

        private void OnCameraNavigationRequested(object sender, CameraNavigatedEventArgs e)
        {
            // Selecting from a panel starts a new path, so the history is cleared; the work runs
            // on Task.Run, and the forced NavigateAsync drops earlier queued requests.
            Task.Run(async () =>
            {
                lock (navigationHistory)
                {
                    navigationHistory.Clear();
                }
                await NavigateAsync(e.Camera);
            }).FailOnFaulted();
        }

        private void OnViewNavigationRequested(object sender, ViewNavigatedEventArgs e)
        {
            Task.Run(async () =>
            {
                lock (navigationHistory)
                {
                    navigationHistory.Clear();
                }
                await NavigateAsync(e.LayoutItem);
            }).FailOnFaulted();
        }

        private void OnNavigateBackRequested(object sender, EventArgs eventArgs)
        {
            // Delegates to the current view only; the history is untouched and the result ignored.
            NavigationHelper.NavigateBack(NavigatedView);
        }

        private void CameraCacheOnFlushPerformed(object sender, FlushPerformedEventArgs e)
        {
            // A camera cache flush may provide the cameras needed for the initial navigation.
            TryDoInitialNavigation();
        }

        private void OnCamerasChanged(object sender, CamerasChangedEventArgs e)
        {
            // Reconciles membership for each changed camera: a listed camera that lost access or
            // fails the filter is removed, and an unlisted one that now has access and passes the
            // filter is added.
            foreach (var camera in e.Cameras)
            {
                var cameraItem = this.Cameras.FirstOrDefault(i => i.Camera == camera);
                if (cameraItem != null)
                {
                    if (!camera.UserPrivileges.HasAccess || !(this.NavigationConfiguration.CameraFilter?.Invoke(camera) ?? true))
                    {
                        this.Cameras.Remove(cameraItem);
                    }
                }
                else
                {
                    if (camera.UserPrivileges.HasAccess && (this.NavigationConfiguration.CameraFilter?.Invoke(camera) ?? true))
                    {
                        this.Cameras.Add(cameraItemProvider(camera));
                    }
                }
            }
        }

        private void OnCameraDeleted(object sender, CamerasDeletedEventArgs e)
        {
            // Cameras not in the list are skipped.
            foreach (var camera in e.Cameras)
            {
                var cameraItem = this.Cameras.FirstOrDefault(i => i.Camera == camera);
                if (cameraItem != null)
                {
                    this.Cameras.Remove(cameraItem);
                }
            }
        }

        private void OnCamerasAdded(object sender, CamerasAddedEventArgs e)
        {
            // Uses the same access check and filter as OnCamerasChanged before creating items.
            this.Cameras.AddRange(e.Cameras
                .Where(c => c.UserPrivileges.HasAccess && (this.NavigationConfiguration.CameraFilter?.Invoke(c) ?? true))
                .Select(c => this.cameraItemProvider(c)));
        }

        private void OnViewUpdated(object sender, EventArgs e)
        {
            NotifyAllPropertiesChanged();
        }

        private void OnTotalPermissionsChanged(object sender, EventArgs e)
        {
            NotifyAllPropertiesChanged();
        }

        private void TrackNavigation(bool isPlaybackShowing)
        {
            // Nothing is recorded when telemetry is off or playback navigation is disabled for
            // this tab.
            if (!Telemetry.IsEnabled || !this.NavigationConfiguration.IsPlaybackNavigationEnabled)
            {
                return;
            }

            Telemetry.Event(TelemetryCategory.Default, isPlaybackShowing ? "PlaybackShowing" : "LiveViewShowing");
        }

        private void OnNavigateToCameraRequest(object sender, EventArgs e)
        {
            // Only events carrying a camera are handled; other event args are ignored.
            if (!(e is EventArgs<CameraModel> eventArgs))
            {
                return;
            }

            // Acts as a toggle: asking for the camera already shown goes back, otherwise the
            // camera is navigated to with remember so that a later GoBack returns to the current
            // view.
            if (NavigatedView is CameraViewModel cameraView && cameraView.ViewFrame?.Camera == eventArgs.Data)
            {
                GoBack();
            }
            else
            {
                NavigateAsync(eventArgs.Data, true).FailOnFaulted();
            }
        }

        private void OnUpdateTabNameWhileInBackground(object sender, EventArgs e)
        {
            // Raised on cache flushes so the tab name binding is reread.
            this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(this.Name)));
        }

        private void NavigationConfigurationOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(NavigationConfiguration.IsViewNavigationEnabled))
            {
                // Only IsViewNavigationEnabled is forwarded, keeping the basic navigation model in
                // step with the configuration.
                BasicNavigationViewModel.IsViewNavigationEnabled = this.NavigationConfiguration.IsViewNavigationEnabled;
            }
        }
        #endregion
    }
}
