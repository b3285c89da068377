/*
 * A WPF page that shows a live-view layout and takes its state from an IViewPageViewModel in its
 * DataContext. Play, pause and stop only set the view model's play state. Camera stepping and
 * split/single toggling act on whichever is present: a GridViewFrameControl in the visual tree, a
 * sequence frame view model, or the page's navigation history. On Loaded the page subscribes to
 * the selected server's view cache and hands its own callbacks to the view model; Unloaded undoes
 * this and keeps the view model in a static field. The next page to load uses that field to stop
 * PTZ movement on the old view model.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Navigation;
using Telvonex.Core.Logging;
using Telvonex.UI.UIDispatcher;
using Client.Common;
using Client.Common.Cache;
using Client.Common.UI.UIHelpers;
using Client.LiveView.Views.Data;
using Client.LiveView.Views.Private.UI;
using Client.LiveView.Views.Private.UI.Sequence;
using Client.LiveView.Views.Process;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;


namespace Client.LiveView.Views.UI
{
    public partial class ViewPage : IProvideCustomContentState
    {
        public static readonly DependencyProperty RootLayoutItemProperty =
            DependencyProperty.Register("RootLayoutItem", typeof(LayoutItem), typeof(ViewPage));
        /// <summary>
        /// Set only by UpdateSelectedViewFrameControl, to the child control of the frame control
        /// that is bound to the selected frame view model, or to null.
        /// </summary>
        public static readonly DependencyProperty SelectedViewFrameControlProperty =
            DependencyProperty.Register("SelectedViewFrameControl", typeof(IViewFrameControl), typeof(ViewPage));
        /// <summary>
        /// The selected layout item.
        /// </summary>
        public static readonly DependencyProperty SelectedLayoutItemProperty =
            DependencyProperty.Register("SelectedLayoutItem", typeof(LayoutItem), typeof(ViewPage));

        /// <summary>
        /// Shared by all ViewPage instances. It is written on each Unloaded and never cleared, so
        /// every later Loaded, of any page, calls StopPtzMovement on the last unloaded view model.
        /// </summary>
        private static IViewPageViewModel previousViewModel;

        private readonly IDispatcherService dispatcherService;
        private readonly ICacheService cacheService;
        private readonly IServerSelectionService serverSelectionService;

        /// <summary>
        /// The cache of the server selected at the last Loaded that had one; it is kept so its
        /// FlushPerformed handler can be detached later.
        /// </summary>
        private IViewCache viewCache;

        public ViewPage()
        {
            InitializeComponent();

            // The services are resolved once, at construction, so they must be registered before
            // any ViewPage is created.
            dispatcherService = ServiceLocator.Get<IDispatcherService>();
            cacheService = ServiceLocator.Get<ICacheService>();
            serverSelectionService = ServiceLocator.Get<IServerSelectionService>();

            // With this empty handler attached, the event always has at least one subscriber.
            SelectionChanged += (sender, args) => { };
        }
        public LayoutItem RootLayoutItem
        {
            get => (LayoutItem)GetValue(RootLayoutItemProperty);
            set => SetValue(RootLayoutItemProperty, value);
        }

        public event EventHandler SelectionChanged;

        public IViewFrameControl SelectedViewFrameControl
        {
            get => (IViewFrameControl)GetValue(SelectedViewFrameControlProperty);
            set => SetValue(SelectedViewFrameControlProperty, value);
        }

        public LayoutItem SelectedLayoutItem
        {
            get => (LayoutItem) GetValue(SelectedLayoutItemProperty);
            set => SetValue(SelectedLayoutItemProperty, value);
        }

        public CameraViewFrame SelectedCameraViewFrame
        {
            get
            {
                // The frame shown by the layout's own child control takes precedence. The view
                // model's selected frame is the fallback, and it yields null when that frame is
                // not a CameraViewFrame.
                if (LayoutItemControl != null)
                {
                    var cameraViewFrameControl = LayoutItemControl.ChildViewFrameControl as CameraViewFrameControl;
                    if (cameraViewFrameControl?.CameraViewFrame != null)
                    {
                        return cameraViewFrameControl.CameraViewFrame;
                    }
                }

                if (ViewModel != null && ViewModel.SelectedViewFrameViewModel != null)
                {
                    return ViewModel.SelectedViewFrameViewModel.ViewFrame as CameraViewFrame;
                }

                return null;
            }
        }

        public HotspotViewFrameViewModel HotspotViewFrame
        {
            get
            {
                // The visual tree is searched on every get, and the first HotspotViewFrameControl
                // found is used.
                var hotspotControl = DataBindingHelper.FindVisualChild<HotspotViewFrameControl>(this);
                return hotspotControl == null ? null : hotspotControl.HotspotViewFrame;
            }
        }

        /// <summary>
        /// The control bound to the page's frame view model is searched for on every access, so
        /// InitViewFrame searches the tree twice.
        /// </summary>
        private LayoutItemControl LayoutItemControl =>
            ViewModel == null ? null : DataBindingHelper.FindVisualChild<LayoutItemControl>(this, ViewModel.ViewFrameViewModel);

        /// <summary>
        /// The cast throws if DataContext is set to something other than an IViewPageViewModel;
        /// Stop, Pause and Play then also fail on a null DataContext.
        /// </summary>
        private IViewPageViewModel ViewModel => (IViewPageViewModel)DataContext;

        public void Stop()
        {
            Log.Info("Stop()"); 
                
            ViewModel.PlayState = ViewFramePlayState.Stopped;
        }

        public void Pause()
        {
            Log.Info("Pause()");

            ViewModel.PlayState = ViewFramePlayState.Paused;
        }

        public void Play()
        {
            Log.Info("Play()");

            ViewModel.PlayState = ViewFramePlayState.Playing;
        }

        public void InitViewFrame()
        {
            Log.Info("InitViewFrame()");

            if (LayoutItemControl != null)
            {
                LayoutItemControl.InitViewFrame();
            }
        }

        public bool SplitViewNextCamera()
        {
            Log.Info(nameof(SplitViewNextCamera));

            // Returns false when no GridViewFrameControl is in the visual tree; true means the
            // grid moved its selection forward.
            var gridViewFrameControl = GetGridViewFrameControl();
            if (gridViewFrameControl != null)
            {
                gridViewFrameControl.SetSelectedIndexNext();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns false when the page shows no sequence (no SequenceViewFrameViewModel).
        /// </summary>
        public bool SalvoNextCamera()
        {
            Log.Info(nameof(SalvoNextCamera));

            var sequenceViewFrameViewModel = GetSequenceViewFrameViewModel();
            if (sequenceViewFrameViewModel != null)
            {
                sequenceViewFrameViewModel.NextCommand.Execute(null);
                return true;
            }
            return false;
        }

        public bool SplitViewPreviousCamera()
        {
            Log.Info(nameof(SplitViewPreviousCamera));

            var gridViewFrameControl = GetGridViewFrameControl();
            if (gridViewFrameControl != null)
            {
                gridViewFrameControl.SetSelectedIndexPrevious();
                return true;
            }
            return false;
        }

        public bool SalvoPreviousCamera()
        {
            Log.Info(nameof(SalvoPreviousCamera));

            var sequenceViewFrameViewModel = GetSequenceViewFrameViewModel();
            if (sequenceViewFrameViewModel != null)
            {
                sequenceViewFrameViewModel.PreviousCommand.Execute(null);
                return true;
            }
            return false;
        }

        public bool SalvoToggleHold()
        {
            Log.Info(nameof(SalvoToggleHold));

            var sequenceViewFrameViewModel = GetSequenceViewFrameViewModel();
            if (sequenceViewFrameViewModel != null)
            {
                // Flips the sequence's paused flag, so two calls restore the original state.
                sequenceViewFrameViewModel.IsPaused = !sequenceViewFrameViewModel.IsPaused;
                return true;
            }
            return false;
        }


        public void ToggleSplitViewSingleView()
        {
            // Branches are tried in order: a grid takes precedence over a sequence, and navigating
            // back happens only when neither exists. For example, a page with a grid switches that
            // grid to single view and leaves the navigation history untouched.
            var gridViewFrameControl = GetGridViewFrameControl();
            var sequenceFrameViewModel = GetSequenceViewFrameViewModel();
            if (gridViewFrameControl != null)
            {
                Log.Info("Open single view.");
                gridViewFrameControl.SwitchToSingleView();
            }
            else if (sequenceFrameViewModel != null)
            {
                Log.Info("Open single view.");
                sequenceFrameViewModel.SwitchToSingleView();
            }
            else
            {
                Log.Info("Open split view.");
                var navigationService = NavigationService.GetNavigationService(this);
                if (navigationService == null)
                {
                    Log.Warn("NavigationService could not be retrieved for view page.");
                    return;
                }
                // Without a previous journal entry nothing happens beyond the log line.
                if (!navigationService.CanGoBack)
                {
                    Log.Info("Cannot navigate back.");
                    return;
                }
                navigationService.GoBack();
            }
        }

        public bool CanNavigate()
        {
            // True exactly when one of the three branches of ToggleSplitViewSingleView could act,
            // counting a back entry for the third.
            return GetGridViewFrameControl() != null || GetSequenceViewFrameViewModel() != null || HasNavigationHistory();
        }

        public bool IsInSingleView()
        {
            // Unlike CanNavigate this ignores navigation history, so a single-view page without a
            // back entry still reports true.
            return GetGridViewFrameControl() == null && GetSequenceViewFrameViewModel() == null;
        }

        /// <summary>
        /// WPF navigation asks for this state when the page is recorded in the journal; the state
        /// is built from the current DataContext, so going back can restore the same view model.
        /// </summary>
        public CustomContentState GetContentState()
        {
            return new DataContextCustomState(DataContext);
        }

        #region Event handling

        private void ViewPage_Loaded(object sender, RoutedEventArgs e)
        {
            // Subscribing first means a cache flush refreshes the view model as soon as it is
            // wired.
            SubscribeToViewCache();

            if (DataContext != null)
            {
                // Each of these assignments is undone in ViewPage_Unloaded, so a reloaded page
                // does not register twice.
                ViewModel.SelectedViewFrameChanged += OnSelectedViewFrameChanged;
                ViewModel.ToggleSplitViewSingleView = ToggleSplitViewSingleView;
                ViewModel.CanNavigateFunc = CanNavigate;
                ViewModel.IsInSingleViewFunc = IsInSingleView;
                UpdateSelectedViewFrameControl();
            }

            if (previousViewModel != null)
            {
                // The newly loaded view model is passed to the previous one.
                previousViewModel.StopPtzMovement(ViewModel);
            }
        }

        private void ViewPage_Unloaded(object sender, RoutedEventArgs e)
        {
            // Captured before the callbacks are replaced, so the next Loaded page receives this
            // page's view model.
            previousViewModel = ViewModel;

            if (viewCache != null)
            {
                viewCache.FlushPerformed -= ViewCacheFlushPerformed;
            }

            if (DataContext != null)
            {
                ViewModel.SelectedViewFrameChanged -= OnSelectedViewFrameChanged;
                // The callbacks become no-ops rather than null, so the view model still holds
                // callable delegates that no longer reach this page; CanNavigate and
                // IsInSingleView then report false.
                ViewModel.ToggleSplitViewSingleView = () => { };
                ViewModel.CanNavigateFunc = () => false;
                ViewModel.IsInSingleViewFunc = () => false;
            }
        }

        private void OnSelectedViewFrameChanged(object sender, SelectedViewFrameChangedEventArgs e)
        {
            UpdateSelectedViewFrameControl();
        }

        #region Update controls
        // This method is to be called after child elements has gotten their DataContext.
        private void UpdateSelectedViewFrameControl()
        {
            // The lookup is queued on the UI thread, so SelectedViewFrameControl has not changed
            // yet when this method returns.
            dispatcherService.BeginDispatchOnUIThread(() =>
            {
                var selectedViewFrameViewModel = ViewModel.SelectedViewFrameViewModel;
                if (selectedViewFrameViewModel == null)
                {
                    SelectedViewFrameControl = null;
                    return;
                }

                var viewFrameControl = DataBindingHelper.FindVisualChild<IViewFrameControl>(this, selectedViewFrameViewModel);
                if (viewFrameControl == null)
                {
                    Log.Warn("ViewFrameControl not found for {0}", selectedViewFrameViewModel.GetType().ToString());
                    SelectedViewFrameControl = null;
                    return;
                }
                // The property receives the found control's child control, not the found control.
                SelectedViewFrameControl = viewFrameControl.ChildViewFrameControl;
            });
        }
        #endregion
        private void ViewCacheFlushPerformed(object sender, EventArgs e)
        {
            // The null check covers a flush that arrives while DataContext is null.
            ViewModel?.Refresh();
        }

        #region Subscription to ViewCache
        private void SubscribeToViewCache()
        {
            var serverId = serverSelectionService.SelectedServerId;
            // With no selected server, any earlier subscription is left in place.
            if (serverId == ServerId.Empty)
            {
                return;
            }

            // The handler is detached from the old cache before it is replaced, so a reload or a
            // server change leaves exactly one subscription.
            if (viewCache != null)
            {
                viewCache.FlushPerformed -= ViewCacheFlushPerformed;
            }
            viewCache = cacheService.GetCache<IViewCache>(serverId);
            viewCache.FlushPerformed += ViewCacheFlushPerformed;
        }
        #endregion
        #endregion

        #region Help methods

        private GridViewFrameControl GetGridViewFrameControl()
        {
            // Returns the first grid control found under the page, or null when the page shows no
            // grid.
            return DataBindingHelper.FindVisualChild<GridViewFrameControl>(this);
        }

        private SequenceViewFrameViewModel GetSequenceViewFrameViewModel()
        {
            // Sequence frames have no control class of their own (they are shown through a data
            // template); the page's frame view model is the sequence's when the page shows one.
            // Null when the page shows no sequence.
            return (DataContext as IViewPageViewModel)?.ViewFrameViewModel as SequenceViewFrameViewModel;
        }

        private bool HasNavigationHistory()
        {
            var navigationService = NavigationService.GetNavigationService(this);
            // A page hosted outside a navigation container has no service and counts as having no
            // history.
            if (navigationService == null)
            {
                Log.Warn("NavigationService could not be retrieved for view page.");
                return false;
            }

            return navigationService.CanGoBack;
        }

        #endregion

        #region Mouse events

        private void OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // A double click and a double touch both run the same toggle as the view model's
            // ToggleSplitViewSingleView callback.
            ToggleSplitViewSingleView();
        }
        #endregion

        private void OnDoubleTouchDown(object sender, TouchEventArgs e)
        {
            ToggleSplitViewSingleView();
        }
    }
}
