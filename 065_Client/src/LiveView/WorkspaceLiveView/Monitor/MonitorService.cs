/*
 * Keeps a list of open monitor windows, each with an IMonitorWindowViewModel as its DataContext,
 * and finds the window for a screen by matching DeviceName. Navigation requests go either to the
 * currently active monitor window or to the window on a given screen, opening a new MonitorWindow
 * there when none exists. Each navigation is written to the monitor settings so that
 * ShowStartupScreens can reopen the same layouts later. Key, closing, rendering, selection and
 * navigation events from windows and their view models are re-raised through this service's own
 * events. Handlers are attached when a window joins the list and detached when it leaves.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Input;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Client.Application.Workspace;
using Client.Common.Cache;
using Client.Common.Cameras.Data;
using Client.Common.UI;
using Client.Common.UI.UIHelpers;
using Client.LiveView.Views.Data;
using Client.LiveView.Views.Process;
using Client.LiveView.Views.UI;
using Client.LiveView.WorkspaceLiveView.Private.Monitor;

// ReSharper disable once CheckNamespace
namespace Client.LiveView.WorkspaceLiveView.Monitor
{
    /// <summary>
    /// The static Instance property resolves this service through the service locator on first use
    /// and caches it.
    /// </summary>
    [SingleInstance]
    public class MonitorService : IMonitorService, INavigationWorkspace
    {
        /// <summary>
        /// Factory that builds the view model for a new window on a screen; it is only called when
        /// no open window already matches that screen.
        /// </summary>
        private readonly Func<Screen, IMonitorWindowViewModel> monitorWindowViewModelProvider;
        private readonly IMonitorSettingsService monitorSettingsService;
        private readonly IViewFrameService viewFrameService;
        private readonly ICacheService cacheService;

        private readonly IScreenService screenService;
        private readonly IMonitorViewService monitorViewService;
        private readonly IServerSelectionService serverSelectionService;
        /// <summary>
        /// Backing field for Instance, filled on first access.
        /// </summary>
        private static IMonitorService instance;
        /// <summary>
        /// List order matters: ToggleWindows cycles by index, and SetToHotspot always targets the
        /// last window added.
        /// </summary>
        private readonly IList<Window> monitorWindowList = new List<Window>();

        public event EventHandler<ViewNavigatedEventArgs> Navigated;
        public event KeyEventHandler PreviewKeyDown;
        public event KeyEventHandler KeyUp;
        public event EventHandler SelectionChanged;

        public MonitorService(
            Func<Screen, IMonitorWindowViewModel> monitorWindowViewModelProvider,
            IMonitorSettingsService monitorSettingsService,
            IViewFrameService viewFrameService,
            ICacheService cacheService,
            IScreenService screenService,
            IMonitorViewService monitorViewService,
            IServerSelectionService serverSelectionService)
        {
            this.monitorWindowViewModelProvider = monitorWindowViewModelProvider;
            this.monitorSettingsService = monitorSettingsService;
            this.viewFrameService = viewFrameService;
            this.cacheService = cacheService;
            this.screenService = screenService;
            this.monitorViewService = monitorViewService;
            this.serverSelectionService = serverSelectionService;

            // Any flush of a server's view cache refreshes the windows showing that server (see
            // OnViewCacheFlushed).
            viewFrameService.ViewCacheFlushed += OnViewCacheFlushed;
        }

        public static IMonitorService Instance => instance ?? (instance = ServiceLocator.Get<IMonitorService>());

        public bool IsAnyMonitorWindowOpen => monitorWindowList.Count != 0;

        /// <summary>
        /// Null when no monitor window has focus or the active window is not a MonitorWindow.
        /// </summary>
        public ViewPage CurrentViewPage => (ActiveMonitorWindow as MonitorWindow)?.ViewPage;

        public IViewPageViewModel CurrentViewPageViewModel => (IViewPageViewModel) CurrentViewPage?.DataContext;

        public bool IsAnyMonitorWindowActive => ActiveMonitorWindow != null;

        /// <summary>
        /// Screens are listed in the same order as the window list.
        /// </summary>
        public IEnumerable<Screen> MonitorScreens => monitorWindowList
            .Select(window => GetViewModelFrom(window).Screen)
            .Evaluate();

        /// <summary>
        /// The hotspot frame of the first window that has one, or null if none does.
        /// </summary>
        public HotspotViewFrameViewModel HotspotViewFrame => monitorWindowList
            .OfType<MonitorWindow>()
            .Where(monitorWindow => monitorWindow.HotspotViewFrame != null)
            .Select(monitorWindow => monitorWindow.HotspotViewFrame)
            .FirstOrDefault();

        /// <summary>
        /// Null whenever focus is outside the monitor windows, for example in the main window.
        /// </summary>
        public Window ActiveMonitorWindow => monitorWindowList.FirstOrDefault(window => window.IsActive);

        private Window FirstMonitorWindow => monitorWindowList.FirstOrDefault();

        private Window LastMonitorWindow => monitorWindowList.LastOrDefault();

        private Screen ActiveScreen => screenService.FromWindow(ActiveMonitorWindow);

        /// <summary>
        /// Closing raises the window's Closing event, which routes to CloseWindow and removes the
        /// window's screen setting.
        /// </summary>
        public bool CloseActiveWindow()
        {
            if (ActiveMonitorWindow != null)
            {
                ActiveMonitorWindow.Close();
                return true;
            }

            return false;
        }

        /// <summary>
        /// The camera is wrapped in a fresh CameraViewFrame named after it and navigated like any
        /// other frame.
        /// </summary>
        public bool NavigateToCamera(CameraModel camera, Screen ownerScreen = null)
        {
            var cameraViewFrame = new CameraViewFrame(false) {Camera = camera, Name = camera.Name};

            return NavigateToView(cameraViewFrame, ownerScreen);
        }

        /// <summary>
        /// With no owner screen, the active monitor window is navigated. This does nothing if none
        /// is active, yet still returns true. With a screen, that screen's window is navigated or a
        /// new one is opened.
        /// </summary>
        public bool NavigateToView(ViewFrame viewFrame, Screen ownerScreen = null)
        {
            if (viewFrame == null)
            {
                return false;
            }

            var layoutItem = new ViewGroupLayoutItem(viewFrame, false, 0);
            if (ownerScreen == null)
            {
                Navigate(layoutItem);
            }
            else
            {
                Navigate(layoutItem, ownerScreen);
            }

            return true;
        }

        /// <summary>
        /// Unlike the ViewFrame overload, this returns false when no monitor window is open. It
        /// still returns true when windows are open but none is active and nothing happens.
        /// </summary>
        public bool NavigateToView(LayoutItem layoutItem)
        {
            if (layoutItem == null || monitorWindowList.Count <= 0)
            {
                return false;
            }

            Navigate(layoutItem);

            return true;
        }

        /// <summary>
        /// Ignores null items, null screens and group view frames. Otherwise it reuses the screen's
        /// window or creates one. ShowWindow registers the new window and navigates it before it
        /// becomes visible.
        /// </summary>
        public void Navigate(LayoutItem layoutItem, Screen screen)
        {
            if (layoutItem?.ViewFrame == null || screen == null)
            {
                return;
            }

            var monitorWindowViewModel = GetMonitorWindowViewModel(screen);
            if (layoutItem.ViewFrame is GroupViewFrame)
            {
                return;
            }

            if (monitorWindowViewModel == null)
            {
                Log.Info("MonitorMode on screen " + screen.Index);
                var window = new MonitorWindow();
                monitorWindowViewModel = monitorWindowViewModelProvider(screen);
                ShowWindow(window, monitorWindowViewModel, layoutItem);
            }
            else
            {
                Navigate(monitorWindowViewModel, screen, layoutItem);
            }

            if (layoutItem.Id != null)
            {
                monitorSettingsService.UpdateSettings(screen, layoutItem);
            }
        }

        /// <summary>
        /// Succeeds only when the active window's view model reports CanGoBack; otherwise returns
        /// false with no change.
        /// </summary>
        public bool NavigateBack()
        {
            Log.Info("ControlEvent - GoBack");
            var monitorWindowViewModel = GetViewModelFrom(ActiveMonitorWindow);
            if (monitorWindowViewModel != null && monitorWindowViewModel.CanGoBack)
            {
                monitorWindowViewModel.GoBack();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Mirror of NavigateBack, using the view model's forward history.
        /// </summary>
        public bool NavigateForward()
        {
            Log.Info("ControlEvent - GoForward");
            var monitorWindowViewModel = GetViewModelFrom(ActiveMonitorWindow);
            if (monitorWindowViewModel != null && monitorWindowViewModel.CanGoForward)
            {
                monitorWindowViewModel.GoForward();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Pauses the current page of every open monitor window, not just the active one.
        /// </summary>
        public void Pause()
        {
            Log.Info("Pause");
            foreach (var window in monitorWindowList)
            {
                var monitorWindowViewModel = GetViewModelFrom(window);
                monitorWindowViewModel.CurrentViewPageViewModel.PlayState = ViewFramePlayState.Paused;
            }
        }

        /// <summary>
        /// Each page is refreshed first and then set back to Playing, so windows that were paused
        /// resume.
        /// </summary>
        public void Refresh()
        {
            Log.Info("Refresh");
            foreach (var window in monitorWindowList)
            {
                var monitorWindowViewModel = GetViewModelFrom(window);
                monitorWindowViewModel.CurrentViewPageViewModel.Refresh();
                monitorWindowViewModel.CurrentViewPageViewModel.PlayState = ViewFramePlayState.Playing;
            }
        }

        /// <summary>
        /// Cycles focus through main window, window 0, window 1 and so on. With three windows: no
        /// monitor window active gives window 0; active index 1 gives (1+1)%3=2 and window 2 is
        /// focused; active index 2 gives (2+1)%3=0, so the main window gets focus instead of window
        /// 0.
        /// </summary>
        public void ToggleWindows()
        {
            if (FirstMonitorWindow == null)
            {
                return;
            }

            if (ActiveMonitorWindow == null)
            {
                FirstMonitorWindow.Focus();
                return;
            }

            var currentIndex = monitorWindowList.IndexOf(ActiveMonitorWindow);
            var newIndex = (currentIndex + 1) % monitorWindowList.Count;
            
            if (newIndex == 0)
            {
                // Focus returns false when it fails, in which case it is attempted once more.
                if (!System.Windows.Application.Current.MainWindow.Focus())
                {
                    System.Windows.Application.Current.MainWindow.Focus();
                }
            }
            else
            {
                monitorWindowList[newIndex].Focus();
            }
        }

        /// <summary>
        /// Works only on the active window's page; returns false when no monitor window is active.
        /// </summary>
        public bool TakeSnapshot()
        {
            Log.Info("Snapshot in monitor view");

            if (CurrentViewPageViewModel == null)
            {
                return false;
            }

            return CurrentViewPageViewModel.TakeSnapshot(true);
        }

        /// <summary>
        /// Targets the most recently added window, not the active one, and returns false when no
        /// window is open.
        /// </summary>
        public bool SetToHotspot(LayoutItem layoutItem)
        {
            var viewModel = GetViewModelFrom(LastMonitorWindow);
            if (viewModel == null)
            {
                return false;
            }

            return viewModel.CurrentViewPageViewModel.SetToHotspot(layoutItem);
        }

        /// <summary>
        /// For each screen stored in the settings, the saved layout item id is looked up on the
        /// currently selected server. A window is opened only when the item is found and that
        /// screen has no window yet.
        /// </summary>
        public void ShowStartupScreens()
        {
            foreach (var screen in monitorSettingsService.Screens)
            {
                var layoutItemId = monitorSettingsService.GetLayoutItemId(screen);
                var layoutItem = viewFrameService.GetLayoutItemById(layoutItemId, serverSelectionService.SelectedServerId);

                if (layoutItem != null && !IsMonitorShowing(screen))
                {
                    Navigate(layoutItem, screen);
                }
            }
        }

        /// <summary>
        /// Steps run in order. The window leaves the list first, which also detaches its Closing
        /// handler, so the later Close call does not re-enter this method. The screen's setting is
        /// then dropped unless saveWindowInformation is true, so startup will not reopen it. A
        /// COMException while detaching is logged and closing continues.
        /// </summary>
        public void CloseWindow(Window window, bool saveWindowInformation = false)
        {
            try
            {
                RemoveFromMonitorWindowList(window);
            }
            catch (COMException ex)
            {
                Log.Error(@"COMException occurred {0}", ex);
            }

            if (!saveWindowInformation)
            {
                var viewModel = (IMonitorWindowViewModel) window.DataContext;
                monitorSettingsService.RemoveSetting(viewModel.Screen);
            }

            try
            {
                // When called from the Closing handler the window is already closing, and WPF
                // throws InvalidOperationException here; it is logged and ignored.
                window.Close();
            }
            catch (InvalidOperationException ex)
            {
                Log.Error(@"Trying to close a closing window {0}", ex);
            }
        }

        /// <summary>
        /// Returns null when the window has no view model, no server is selected, or the selected
        /// server's root view frame has no view group items. The cache only gates the result; the
        /// returned item comes from the window's current page.
        /// </summary>
        public LayoutItem GetSelectedLayoutItem(Window window)
        {
            var viewModel = GetViewModelFrom(window);
            if (viewModel == null)
            {
                return null;
            }

            if (serverSelectionService.SelectedServerId == ServerId.Empty)
            {
                return null;
            }

            var viewCache = cacheService.GetCache<IViewCache>(serverSelectionService.SelectedServerId);
            var rootViewFrame = viewCache.RootViewFrame;
            if (rootViewFrame != null && rootViewFrame.GetAllViewGroupItems().Count > 0)
            {
                return viewModel.CurrentViewPageViewModel.ViewFrameViewModel.LayoutItem;
            }

            return null;
        }

        /// <summary>
        /// Finds the id after the active window's current layout item among all view group items of
        /// the root frame. It looks that id up in the root and navigates the active window to it.
        /// It stops early when no window is active or the cache has no view groups.
        /// </summary>
        public void NavigateToNextView()
        {
            var viewModel = GetViewModelFrom(ActiveMonitorWindow);
            if (viewModel == null)
            {
                return;
            }

            var viewCache = cacheService.GetCache<IViewCache>(serverSelectionService.SelectedServerId);
            var rootViewFrame = viewCache.RootViewFrame;
            if (rootViewFrame == null || rootViewFrame.GetAllViewGroupItems().Count <= 0)
            {
                return;
            }

            var currentLayout = GetSelectedLayoutItem(ActiveMonitorWindow);
            var layoutItemId = currentLayout.GetNextViewId(rootViewFrame.GetAllViewGroupItems());
            var layoutItem = rootViewFrame.FindLayoutItemById(layoutItemId);
            if (layoutItem != null)
            {
                Navigate(layoutItem);
            }
            else
            {
                Log.Info("ControlEvent - NavigateToNextView failed, could not find layoutItem");
            }
        }

        /// <summary>
        /// Same steps as NavigateToNextView, but it reads the current layout item directly from the
        /// active page and asks for the previous id.
        /// </summary>
        public void NavigateToPreviousView()
        {
            var viewModel = GetViewModelFrom(ActiveMonitorWindow);
            if (viewModel == null)
            {
                return;
            }

            var viewCache = cacheService.GetCache<IViewCache>(serverSelectionService.SelectedServerId);
            var rootViewFrame = viewCache.RootViewFrame;
            if (rootViewFrame == null || rootViewFrame.GetAllViewGroupItems().Count <= 0)
            {
                return;
            }

            var currentLayoutItem = CurrentViewPageViewModel.ViewFrameViewModel.LayoutItem;
            var layoutItemId = currentLayoutItem.GetPreviousViewId(rootViewFrame.GetAllViewGroupItems());
            var layoutItem = rootViewFrame.FindLayoutItemById(layoutItemId);
            if (layoutItem != null)
            {
                Navigate(layoutItem);
            }
            else
            {
                Log.Info("ControlEvent - NavigateToPreviousView failed, could not find layoutItem");
            }
        }

        public void NavigateToNextCamera()
        {
            // An empty list returns early; an open but inactive set of windows is caught by the
            // null view model check below.
            if (monitorWindowList.Count <= 0)
            {
                return;
            }

            var viewModel = GetViewModelFrom(ActiveMonitorWindow);
            if (viewModel == null)
            {
                return;
            }

            viewModel.NavigateToNextCamera();
        }

        public void NavigateToPreviousCamera()
        {
            if (monitorWindowList.Count <= 0)
            {
                return;
            }

            var viewModel = GetViewModelFrom(ActiveMonitorWindow);
            if (viewModel == null)
            {
                return;
            }

            viewModel.NavigateToPreviousCamera();
        }

        /// <summary>
        /// Maps each monitor screen back to its window's view model by DeviceName and collects each
        /// current layout item, in window list order.
        /// </summary>
        public IList<LayoutItem> GetAllCurrentLayoutItems()
        {
            return MonitorScreens.Select(GetMonitorWindowViewModel)
                .Select(viewModel => viewModel.CurrentViewPageViewModel.ViewFrameViewModel.LayoutItem).ToList();
        }

        /// <summary>
        /// Linear scan returning the first window whose view model has the screen's DeviceName, or
        /// null when no window is on that screen.
        /// </summary>
        private IMonitorWindowViewModel GetMonitorWindowViewModel(Screen screen)
        {
            IMonitorWindowViewModel viewModel = null;
            foreach (var window in monitorWindowList)
            {
                var temporaryViewModel = GetViewModelFrom(window);
                if (temporaryViewModel.DeviceName == screen.DeviceName)
                {
                    viewModel = temporaryViewModel;
                    break;
                }
            }

            return viewModel;
        }

        /// <summary>
        /// Throws on a null item. It does nothing when no monitor window is active, and records
        /// settings against the active window's screen.
        /// </summary>
        private void Navigate(LayoutItem layoutItem)
        {
            if (layoutItem == null)
            {
                throw new ArgumentNullException(nameof(layoutItem));
            }

            var viewModel = GetViewModelFrom(ActiveMonitorWindow);
            if (viewModel == null)
            {
                return;
            }

            Navigate(viewModel, ActiveScreen, layoutItem);
        }

        /// <summary>
        /// DataContext must be set before AddToMonitorWindowList, which reads the view model from
        /// it to subscribe. Navigation happens before Show, so the window has content when it
        /// appears.
        /// </summary>
        private void ShowWindow(Window window, IMonitorWindowViewModel monitorWindowViewModel, LayoutItem layoutItem)
        {
            window.DataContext = monitorWindowViewModel;
            AddToMonitorWindowList(window);
            Navigate(monitorWindowViewModel, monitorWindowViewModel.Screen, layoutItem);
            monitorViewService.Show(window, monitorWindowViewModel.Screen);
        }

        /// <summary>
        /// Settings are updated only when a screen is known; with a null screen the view still
        /// navigates but nothing is saved.
        /// </summary>
        private void Navigate(IMonitorWindowViewModel monitorWindowViewModel, Screen screen, LayoutItem layoutItem)
        {
            Log.Info("ControlEvent - Navigating on {0}", monitorWindowViewModel.DeviceName);
            LogNavigatingToCameras(layoutItem);
            monitorWindowViewModel.Navigate(layoutItem);

            if (screen != null)
            {
                monitorSettingsService.UpdateSettings(screen, layoutItem);
            }
        }

        private bool IsMonitorShowing(Screen screen)
        {
            var viewModel = GetMonitorWindowViewModel(screen);

            return viewModel != null;
        }

        /// <summary>
        /// Null-safe for a null window; a DataContext of another type makes the cast throw.
        /// </summary>
        private static IMonitorWindowViewModel GetViewModelFrom(Window monitorWindow)
        {
            return (IMonitorWindowViewModel) monitorWindow?.DataContext;
        }

        /// <summary>
        /// Every handler attached here has a matching removal in RemoveFromMonitorWindowList; keep
        /// the two lists in step.
        /// </summary>
        private void AddToMonitorWindowList(Window window)
        {
            monitorWindowList.Add(window);
            var viewModel = GetViewModelFrom(window);
            viewModel.SelectedViewFrameChanged += ViewPage_SelectionChanged;
            viewModel.ViewPageNavigated += OnViewPageNavigated;
            window.ContentRendered += MonitorWindow_ContentRendered;
            window.PreviewKeyDown += MonitorWindow_KeyDown;
            window.KeyUp += MonitorWindow_KeyUp;
            window.Closing += MonitorWindow_Closing;
        }

        /// <summary>
        /// Re-raises the navigation with the sender's screen added. The sender must be the concrete
        /// MonitorWindowViewModel for the cast to succeed.
        /// </summary>
        private void OnViewPageNavigated(object sender, ViewNavigatedEventArgs e)
        {
            if (Navigated == null)
            {
                return;
            }

            var viewModel = (MonitorWindowViewModel) sender;
            Navigated(this, new ViewNavigatedEventArgs(e.LayoutItem, viewModel.Screen));
        }

        private void RemoveFromMonitorWindowList(Window window)
        {
            monitorWindowList.Remove(window);
            var viewModel = GetViewModelFrom(window);
            viewModel.SelectedViewFrameChanged -= ViewPage_SelectionChanged;
            viewModel.ViewPageNavigated -= OnViewPageNavigated;
            // Playback on the removed window's page is stopped as part of detaching it.
            viewModel.CurrentViewPageViewModel.PlayState = ViewFramePlayState.Stopped;
            window.ContentRendered -= MonitorWindow_ContentRendered;
            window.PreviewKeyDown -= MonitorWindow_KeyDown;
            window.KeyUp -= MonitorWindow_KeyUp;
            window.Closing -= MonitorWindow_Closing;
        }

        private void MonitorWindow_KeyDown(object sender, KeyEventArgs e)
        {
            PreviewKeyDown?.Invoke(sender, e);
        }

        private void MonitorWindow_KeyUp(object sender, KeyEventArgs e)
        {
            KeyUp?.Invoke(sender, e);
        }

        /// <summary>
        /// Handles both user closes and Close calls; either way the window's screen setting is
        /// removed because saveWindowInformation defaults to false.
        /// </summary>
        private void MonitorWindow_Closing(object sender, CancelEventArgs e)
        {
            Log.Info("ControlEvent - MonitorWindow_Closing");
            var window = (Window) sender;
            CloseWindow(window);
        }

        private void MonitorWindow_ContentRendered(object sender, EventArgs e)
        {
            // Subscribers receive a null sender, both here and for view model selection changes.
            SelectionChanged?.Invoke(null, EventArgs.Empty);
        }

        private void ViewPage_SelectionChanged(object sender, EventArgs e)
        {
            SelectionChanged?.Invoke(null, EventArgs.Empty);
        }

        /// <summary>
        /// Only windows whose view model's ServerId matches the flushed server are refreshed;
        /// others are left untouched.
        /// </summary>
        private void OnViewCacheFlushed(object sender, ViewCacheFlushedEventArgs e)
        {
            foreach (var window in monitorWindowList)
            {
                var viewModel = GetViewModelFrom(window);
                if (viewModel.ServerId == e.ServerId)
                {
                    viewModel.Refresh();
                }
            }
        }

        /// <summary>
        /// For a container frame, logs the container name and then each child's frame name; for any
        /// other frame, logs just its own name.
        /// </summary>
        private static void LogNavigatingToCameras(LayoutItem layoutItem)
        {
            if (layoutItem == null)
            {
                return;
            }

            if (layoutItem.ViewFrame is ContainerViewFrame container)
            {
                Log.Info("ControlEvent - Container {0}", layoutItem.ViewFrame?.Name);
                foreach (var containerLayoutItem in container.LayoutItems)
                {
                    Log.Info("ControlEvent - Child {0}", containerLayoutItem.ViewFrame?.Name);
                }
            }
            else
            {
                Log.Info("ControlEvent - Child {0}", layoutItem.ViewFrame?.Name);
            }
        }
    }
}
