/*
 * Routes live-view actions (presets, PTZ, salvo, recording, replay, search, snapshot, zoom, mute)
 * to the active view page. That page belongs to a monitor window when one is active, or to this
 * control's own current page when the main window is active. Navigation and page state go through
 * the view model taken from DataContext, and CurrentViewPage follows the frame's navigation
 * events. Loaded and Unloaded attach and detach monitor-selection and server-connection handlers.
 * Connection changes trigger a command requery, and a preview CanExecute handler blocks routed
 * commands while the selected server is disconnected.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Navigation;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.UI;
using Client.Common.UI.Controls;
using Client.Configuration.Cameras.Record;
using Client.LiveView.WorkspaceLiveView.Monitor;
using WindowsClientApi.Services.RuleHandling.Actions;
using Client.LiveView.FullScreen;
using Client.Application.Workspace;
using Client.LiveView.Views.Data;
using Client.LiveView.Views.UI;
using System.Windows.Controls;
using System.Diagnostics.CodeAnalysis;
using Client.LiveView.FullScreen.Private;

namespace Client.LiveView.WorkspaceLiveView.Private
{
    [SingleInstance]
    public partial class LiveViewControl : UserControl, ILiveViewControl, IWorkspaceControl
    {
        /// <summary>
        /// Routed commands served by the matching Execute and Can handlers below: full-screen
        /// monitor, snapshot, start streaming and stop streaming.
        /// </summary>
        public static readonly RoutedCommand OpenMonitorFullScreenCommand = new RoutedCommand();
        public static readonly RoutedCommand LiveViewSnapshotCommand = new RoutedCommand();
        public static readonly RoutedCommand StartStreamingCommand = new RoutedCommand();
        public static readonly RoutedCommand StopStreamingCommand = new RoutedCommand();

        /// <summary>
        /// Holds the page shown in this control's own frame; OnNavigated assigns it whenever the
        /// frame navigates.
        /// </summary>
        public static readonly DependencyProperty CurrentViewPageProperty = DependencyProperty.Register(
            "CurrentViewPage", typeof (ViewPage), typeof (LiveViewControl));

        private readonly IMonitorService monitorService;
        private readonly IServerSelectionService serverSelectionService;
        private readonly IFullScreenService fullScreenService;
        private readonly IServerInformationService serverInformationService;
        private readonly IManualRecorderService manualRecorderService;

        /// <summary>
        /// Only three services are injected; the recorder, event messenger and server information
        /// services are resolved from the ServiceLocator instead.
        /// </summary>
        public LiveViewControl(IMonitorService monitorService, IServerSelectionService serverSelectionService, IFullScreenService fullScreenService)
        {
            InitializeComponent();

            this.monitorService = monitorService;
            this.serverSelectionService = serverSelectionService;
            this.fullScreenService = fullScreenService;

            manualRecorderService = ServiceLocator.Get<IManualRecorderService>();
            var eventMessenger = ServiceLocator.Get<IEventMessenger>();
            // The handler runs on the UI thread because OnLiveViewAction may show, activate and
            // restore the main window.
            eventMessenger.SubscribeOnUIThread<LiveViewRemoteEventArgs>(OnLiveViewAction);
            this.serverInformationService = ServiceLocator.Get<IServerInformationService>();

            // An empty handler means the raise in LiveViewFrame_SelectionChanged never meets a
            // null event, even with no outside subscribers.
            SelectionChanged += delegate { };
        }

        /// <summary>
        /// The parameterless constructor chains to the main one, using the monitor singleton and
        /// located services.
        /// </summary>
        public LiveViewControl()
            :this(MonitorService.Instance, 
                ServiceLocator.Get<IServerSelectionService>(), 
                ServiceLocator.Get<IFullScreenService>())
        { }

        public event EventHandler SelectionChanged;

        /// <summary>
        /// A monitor window takes priority over the main window. When neither is active, for
        /// example with the application in the background, the result is null.
        /// </summary>
        public ViewPage ActiveViewPage
        {
            get
            {
                if (monitorService.IsAnyMonitorWindowActive)
                {
                    return monitorService.CurrentViewPage;
                }
                else if (System.Windows.Application.Current.MainWindow.IsActive)
                {
                    return CurrentViewPage;
                }

                return null;
            }
        }

        /// <summary>
        /// With no active page this returns a NullViewPageViewModel, so the preset, split-view and
        /// zoom/PTZ methods can call through without null checks.
        /// </summary>
        public IViewPageViewModel ActiveViewPageViewModel
        {
            get
            {
                var viewPage = ActiveViewPage;

                return viewPage != null ? viewPage.DataContext as IViewPageViewModel : new NullViewPageViewModel();
            }
        }

        public ViewPage CurrentViewPage
        {
            get { return (ViewPage)GetValue(CurrentViewPageProperty); }
            set { SetValue(CurrentViewPageProperty, value); }
        }

        /// <summary>
        /// Reads through the view model chain, so it needs DataContext to be set to a
        /// LiveViewControlViewModel.
        /// </summary>
        public LayoutItem RootLayoutItem
        {
            get { return ViewModel.CurrentViewPageViewModel.ViewFrameViewModel.LayoutItem; }
        }

        /// <summary>
        /// Cast from DataContext; this is null until DataContext is assigned, which both Navigate
        /// overloads check for.
        /// </summary>
        LiveViewControlViewModel ViewModel
        {
            get { return (LiveViewControlViewModel)DataContext; }
        }

        /// <summary>
        /// Returns false and logs a warning when there is no view model yet; otherwise it hands the
        /// item to the view model and reports true.
        /// </summary>
        public bool Navigate(LayoutItem layoutItem)
        {
            if (ViewModel == null)
            {
                Log.Warn("Navigation to view {0} failed", layoutItem);
                return false;
            }

            ViewModel.Navigate(layoutItem);

            return true;
        }

        /// <summary>
        /// Wraps the frame in a ViewGroupLayoutItem so frames use the same navigation path as
        /// layout items.
        /// </summary>
        public bool Navigate(ViewFrame viewFrame)
        {
            if (ViewModel == null)
            {
                return false;
            }

            var layoutItem = new ViewGroupLayoutItem(viewFrame);

            ViewModel.Navigate(layoutItem);

            return true;
        }

        public bool GotoPreset(int preset)
        {
            Log.Info("Goto preset index {0}.", preset);

            // Negative indexes are rejected here and never reach the view model.
            if (preset < 0)
                return false;

            return ActiveViewPageViewModel.GotoPreset(preset);
        }

        public bool GotoNextPreset()
        {
            Log.Info("Goto next preset.");

            return ActiveViewPageViewModel.GotoNextPreset();
        }

        public bool GotoPreviousPreset()
        {
            Log.Info("Goto previous preset.");

            return ActiveViewPageViewModel.GotoPreviousPreset();
        }

        /// <summary>
        /// Uses GetFocusedViewPageViewModel rather than ActiveViewPageViewModel. It returns true
        /// only when the selected frame resolves to a camera with at least one PTZ preset.
        /// </summary>
        public bool HasPreset()
        {
            Log.Info("HasPreset");

            var activeViewPageViewModel = GetFocusedViewPageViewModel();

            if (activeViewPageViewModel == null ||
                activeViewPageViewModel.SelectedViewFrameViewModel == null ||
                activeViewPageViewModel.SelectedViewFrameViewModel.LayoutItem == null)
            {
                return false;
            }

            var cameraViewFrame = activeViewPageViewModel.SelectedViewFrameViewModel.ViewFrame as CameraViewFrame;

            // A hotspot frame has no camera of its own, so the camera is looked up in the frame
            // the hotspot is currently showing.
            if (cameraViewFrame == null)
            {
                var hotspotViewFrameViewModel = activeViewPageViewModel.SelectedViewFrameViewModel as HotspotViewFrameViewModel;

                if (hotspotViewFrameViewModel != null)
                {
                    cameraViewFrame = hotspotViewFrameViewModel.CurrentViewFrameViewModel.ViewFrame as CameraViewFrame;
                }
            }

            if (cameraViewFrame == null ||
                cameraViewFrame.Camera == null ||
                !cameraViewFrame.Camera.PtzPresets.Any())
            {
                return false;
            }

            return true;
        }

        public bool SplitViewNext()
        {
            return ActiveViewPageViewModel.SplitViewNextView();
        }

        public bool SplitViewPrevious()
        {
            return ActiveViewPageViewModel.SplitViewPreviousView();
        }

        /// <summary>
        /// Needs a selected camera frame whose camera has an id.
        /// </summary>
        public bool ToggleManualRecording()
        {
            var viewPage = ActiveViewPage;

            if (viewPage == null)
                return false;

            var cameraViewFrame = viewPage.SelectedCameraViewFrame;

            if (cameraViewFrame != null &&
            cameraViewFrame.Camera != null &&
                cameraViewFrame.Camera.Id.HasValue)
            {
                var cameraId = cameraViewFrame.Camera.Id.Value;
                Log.Info("Toggle start/stop manual recording on camera {0}.", cameraId);
                // Fire-and-forget: FailOnFaulted deals with a faulted task, so true means the
                // toggle was issued, not that recording changed.
                manualRecorderService.ToggleStartStopAsync(serverSelectionService.SelectedServerId, cameraId).FailOnFaulted();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Replay goes ahead only when every check passes: an active page, a selected camera frame,
        /// playback access, a camera on the selected server, at least one recording state equal to
        /// Recording, a camera id, and the command's CanExecute.
        /// </summary>
        public bool InstantReplay()
        {
            var viewPage = ActiveViewPage;

            if (viewPage == null)
                return false;

            var cameraViewFrame = viewPage.SelectedCameraViewFrame;

            if (cameraViewFrame == null)
                return false;

            var cameraModel = cameraViewFrame.Camera;

            if (cameraModel == null || !cameraModel.UserPrivileges.HasPlaybackAccess)
                return false;

            if (cameraModel != null && cameraModel.ServerId != this.serverSelectionService.SelectedServerId)
                return false;

            // Continuous, manual and motion states are checked; any one of them recording is
            // enough.
            if (cameraModel.RecordingStates.ContinuousRecordingState != WindowsClientApi.Video.Recording.RecordingState.Recording &&
                cameraModel.RecordingStates.ManualRecordingState != WindowsClientApi.Video.Recording.RecordingState.Recording &&
                cameraModel.RecordingStates.MotionRecordingState != WindowsClientApi.Video.Recording.RecordingState.Recording)
            {
                return false;
            }

            if (cameraModel.Id.HasValue)
            {
                var cameraId = cameraModel.Id.Value;
                Log.Info("Show instant replay on camera {0}.", cameraId);

                var command = ServiceLocator.Get<InstantReplayCommand>();
                if (command.CanExecute(cameraViewFrame))
                {
                    command.Execute(cameraViewFrame);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Fewer checks than InstantReplay; privilege and server checks, if any, are left to the
        /// command's CanExecute.
        /// </summary>
        public bool QuickSearch()
        {
            var viewPage = ActiveViewPage;

            if ( viewPage == null )
                return false;

            var cameraViewFrame = viewPage.SelectedCameraViewFrame;

            if ( cameraViewFrame == null )
                return false;

            var cameraModel = cameraViewFrame.Camera;

            if (cameraModel == null || !cameraModel.Id.HasValue)
                return false;

            var cameraId = cameraModel.Id.Value;
            Log.Info("Show recordings on camera {0}.", cameraId);

            var command = ServiceLocator.Get<QuickSearchCommand>();
            if (command.CanExecute(cameraViewFrame))
            {
                command.Execute(cameraViewFrame);
                return true;
            }

            return false;
        }

        /// <summary>
        /// The monitor path returns the monitor's own result. The main-window path always reports
        /// true and passes false, so no folder opens; the routed snapshot command passes true.
        /// </summary>
        public bool Snapshot()
        {
            if (monitorService.IsAnyMonitorWindowActive)
            {
                return monitorService.TakeSnapshot();
            }
            else
            {
                ExecuteLiveViewSnapshot( false );
                return true;
            }
        }

        /// <summary>
        /// Returns false only when there is no active page; otherwise the page toggles itself.
        /// </summary>
        public bool ToggleSplitViewSingleView()
        {
            var viewPage = ActiveViewPage;

            if (viewPage == null)
                return false;

            viewPage.ToggleSplitViewSingleView();

            return true;
        }

        public bool ToggleMute()
        {
            var viewPage = ActiveViewPage;

            if (viewPage == null)
                return false;

            var selectedCameraViewFrame = viewPage.SelectedCameraViewFrame;
            if (selectedCameraViewFrame == null)
                return false;

            // Flips the mute state of the selected camera frame only.
            selectedCameraViewFrame.IsMuted = !selectedCameraViewFrame.IsMuted;

            return true;
        }

        public bool SalvoNext()
        {
            var viewPage = ActiveViewPage;

            // Short-circuits to false when no page is active, otherwise returns the page's own
            // salvo result.
            return viewPage != null && viewPage.SalvoNextCamera();
        }

        public bool SalvoPrevious()
        {
            var viewPage = ActiveViewPage;

            return viewPage != null && viewPage.SalvoPreviousCamera();
        }

        public bool ToggleHold()
        {
            var viewPage = ActiveViewPage;

            return viewPage != null && viewPage.SalvoToggleHold();
        }

        /// <summary>
        /// History navigation goes straight to the view model, so DataContext must already be set.
        /// </summary>
        public bool NavigateBack()
        {
            return ViewModel.NavigateBack();
        }

        public bool NavigateForward()
        {
            return ViewModel.NavigateForward();
        }

        /// <summary>
        /// Zoom and PTZ act on the active page's frame view model. With no active page, the null
        /// view model from ActiveViewPageViewModel receives the call.
        /// </summary>
        public bool ZoomIn()
        {
            return ActiveViewPageViewModel.ViewFrameViewModel.ZoomIn();
        }

        public bool ZoomOut()
        {
            return ActiveViewPageViewModel.ViewFrameViewModel.ZoomOut();
        }

        public bool RestoreZoom()
        {
            return ActiveViewPageViewModel.ViewFrameViewModel.RestoreZoom();
        }

        public bool PanLeft()
        {
            return ActiveViewPageViewModel.ViewFrameViewModel.PanLeft();
        }

        public bool PanRight()
        {
            return ActiveViewPageViewModel.ViewFrameViewModel.PanRight();
        }

        public bool TiltUp()
        {
            return ActiveViewPageViewModel.ViewFrameViewModel.TiltUp();
        }

        public bool TiltDown()
        {
            return ActiveViewPageViewModel.ViewFrameViewModel.TiltDown();
        }

        void LiveViewControl_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // Pairs with the removals in LiveViewControl_Unloaded, so the long-lived services stop
            // calling into this control once it leaves the tree.
            monitorService.SelectionChanged += LiveViewFrame_SelectionChanged;
            serverInformationService.ServerConnectionStateChanged += ServerConnectionStateChanged;

            // Fixing the issue when mouseScroll isn't triggered because of the focus
            LiveViewFrame.Focus();
            Log.Info("Loaded");
        }

        void LiveViewControl_Unloaded(object sender, System.Windows.RoutedEventArgs e)
        {
            monitorService.SelectionChanged -= LiveViewFrame_SelectionChanged;
            serverInformationService.ServerConnectionStateChanged -= ServerConnectionStateChanged;
            Log.Info("Unloaded");
        }

        /// <summary>
        /// Re-raises monitor selection changes as this control's SelectionChanged, with this
        /// control as the sender.
        /// </summary>
        void LiveViewFrame_SelectionChanged(object sender, EventArgs e)
        {
            SelectionChanged(this, EventArgs.Empty);
        }

        void ExecuteOpenMonitorFullScreen(object sender, System.Windows.RoutedEventArgs e)
        {
            Log.Info("ControlEvent - ExecuteOpenMonitorFullScreen");
            fullScreenService.OpenFullScreen();
        }

        /// <summary>
        /// Stop followed by Play restarts the main page's streams; monitors and the live frame are
        /// then refreshed even when there is no current page.
        /// </summary>
        void ExecuteStartStreaming(object sender, System.Windows.RoutedEventArgs e)
        {
            Log.Info("ControlEvent - ExecuteStartStreaming");
            if (CurrentViewPage != null)
            {
                CurrentViewPage.Stop();
                CurrentViewPage.Play();
            }
            monitorService.Refresh();
            LiveViewFrame.Refresh();
        }

        /// <summary>
        /// Pauses the main page, if one exists, and all monitors, without stopping them.
        /// </summary>
        void ExecuteStopStreaming(object sender, System.Windows.RoutedEventArgs e)
        {
            Log.Info("ControlEvent - ExecuteStopStreaming");
            if (CurrentViewPage != null)
            {
                CurrentViewPage.Pause();
            }
            monitorService.Pause();
        }

        /// <summary>
        /// The routed-command path opens the snapshot folder, unlike the Snapshot method.
        /// </summary>
        private void ExecuteLiveViewSnapshot(object sender, ExecutedRoutedEventArgs e)
        {
            Log.Info("ControlEvent - Snapshot in live view");
            ExecuteLiveViewSnapshot(true);
        }

        private void ExecuteLiveViewSnapshot(bool openFolder)
        {
            ViewModel.CurrentViewPageViewModel.TakeSnapshot(openFolder);
        }

        /// <summary>
        /// When the selected server is disconnected, the command is marked not executable and
        /// handled, and routing stops. The Can handlers below then do not run. When connected, the
        /// event is left untouched.
        /// </summary>
        void CommandManager_PreviewCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            var serverId = serverSelectionService.SelectedServerId;

            if (!serverInformationService.IsConnected(serverId))
            {
                e.CanExecute = false;
                e.Handled = true;
                e.ContinueRouting = false;
            }
        }

        void CanOpenMonitorView(object sender, CanExecuteRoutedEventArgs e)
        {
            // Requires the control to be visible and its current page view model to have a model.
            e.CanExecute = IsVisible && ViewModel.CurrentViewPageViewModel.HasModel;
            e.Handled = true;
        }

        void CanStartStreaming(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = IsVisible && ViewModel.CurrentViewPageViewModel.HasModel;
            e.Handled = true;
        }

        void CanStopStreaming(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = IsVisible && ViewModel.CurrentViewPageViewModel.HasModel;
            e.Handled = true;
        }

        void CanExecuteLiveViewSnapshot(object sender, CanExecuteRoutedEventArgs e)
        {
            // Decided entirely by the current page view model.
            e.CanExecute = ViewModel.CurrentViewPageViewModel.CanTakeSnapshot();
            e.Handled = true;
        }

        /// <summary>
        /// Static, so it touches only the application's main window; actions without BringToFront
        /// are logged and ignored.
        /// </summary>
        private static void OnLiveViewAction(LiveViewRemoteEventArgs e)
        {
            Log.Info("Live View - Received Live view action event.");
            if (e.LiveViewAction.BringToFront)
            {
                Log.Info("Live View - Bringing ACS to front.");
                BringWindowToFront();
            }
        }

        static void BringWindowToFront()
        {
            Window window = System.Windows.Application.Current.MainWindow;
            // A hidden window is shown first, because Activate alone does not make it visible.
            if (!window.IsVisible)
            {
                window.Show();
            }
            window.Activate();
            // Setting Topmost to true and then false lifts the window above others without leaving
            // it permanently on top.
            window.Topmost = true;
            window.Topmost = false;
            window.Focus();
            if (window.WindowState == WindowState.Minimized)
            {
                window.WindowState = WindowState.Normal;
            }
        }

        static void ServerConnectionStateChanged(object sender, ServerConnectionStateChangedEventArgs e)
        {
            Log.Debug("Server state changed to {0}", e.CurrentState);
            // Makes WPF re-query every CanExecute, so the connection check in the preview handler
            // takes effect right away.
            CommandManager.InvalidateRequerySuggested();
        }

        /// <summary>
        /// Returns the monitor view model only while the main window is inactive, and the main view
        /// model only when there is no monitor view model and the main window is active. For
        /// example, a monitor view model with an active main window gives null.
        /// </summary>
        IViewPageViewModel GetFocusedViewPageViewModel()
        {
            var viewPageViewModel = monitorService.CurrentViewPageViewModel;

            if ( System.Windows.Application.Current.MainWindow == null )
                return null;
            
            if ( viewPageViewModel == null && System.Windows.Application.Current.MainWindow.IsActive && ViewModel != null)
            {
                return ViewModel.CurrentViewPageViewModel;
            }
            else if (viewPageViewModel != null && !System.Windows.Application.Current.MainWindow.IsActive)
            {
                return viewPageViewModel;
            }

            return null;
        }

        /// <summary>
        /// Explicit interface member that forwards to the element's own DataContext.
        /// </summary>
        object IWorkspaceControl.DataContext
        {
            get { return DataContext; }
            set { DataContext = value; }
        }

        void OnNavigated(object sender, NavigationEventArgs e)
        {
            // Keeps CurrentViewPage in step with the frame; the cast assumes navigated content is
            // always a ViewPage.
            CurrentViewPage = (ViewPage)e.Content;
        }

        void OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Passes visibility changes to the view model, which needs DataContext to be set.
            ViewModel.IsVisible = IsVisible;
        }
    }
}
