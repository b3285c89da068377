/*
 * Runs a sequence container that shows one child view at a time and rotates through its children
 * on a per-page dwell timer, with manual next and previous steps through commands and hotkeys.
 * IsPaused is the switch for rotation: false starts a background loop that counts TimeRemaining
 * down once a second and changes page at zero, and true cancels it. The neighbour of the current
 * page is prepared ahead in NextPage and set playing. When that neighbour is the same view as the
 * current one, only cachedNextPage and cachedCurrentPage move. In playback mode rotation stops and
 * the view follows the playback service's camera selection. Hotkey, collection and
 * camera-selection subscriptions last from OnLoaded to OnUnloaded, which also restore and save the
 * pause state.
 */
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.UI.Mvvm;
using Telvonex.UI.UIDispatcher;
using Client.Common.Cameras.Data;
using Client.Common.Telemetering;
using Client.Common.UI;
using Client.Common.UI.Controls.Streaming;
using Client.Common.UI.Controls.Streaming.CameraStream;
using Client.Common.UI.Controls.Streaming.Live.MechanicalPtz;
using Client.Common.UI.Customization;
using Client.Properties;
using Client.Views.Data;
using Client.Views.Settings;
using Client.Views.Tab.Playback;
using Client.Views.Tab.Playback.Private;
using System;
using System.Collections.Specialized;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace Client.Views.Sequence
{
    public class SequenceViewModel : ContainerViewBase
    {
        public SequenceViewModel(LayoutItem layoutItem,
                                 ViewBase parent,
                                 Guid tabId,
                                 ILiveViewUserSettings liveViewUserSettings,
                                 ISequenceHotkeyService sequenceHotkeyService,
                                 IPtzService ptzService,
                                 IDispatcherService dispatcherService,
                                 IPlaybackService playbackService,
                                 ICustomizationClientSettings clientSettings)
            : base(layoutItem, parent,tabId)
        {
            this.liveViewUserSettings = liveViewUserSettings;
            this.sequenceHotkeyService = sequenceHotkeyService;
            this.ptzService = ptzService;
            this.dispatcherService = dispatcherService;
            this.playbackService = playbackService;
            this.clientSettings = clientSettings;

            // Starting paused means no loop runs before OnLoaded; there IsPaused becomes
            // IsPlaybackMode || savedPausedState, which is false on a first load in live mode.
            IsNavigationStop = true;
            IsPaused = true;

            NextCommand = new RelayCommandAsync(() => ManuallyChangeCurrentPageAsync());
            PreviousCommand = new RelayCommandAsync(() => ManuallyChangeCurrentPageAsync(forward: false));

            // The menu item toggles the toolbar between Visible and Collapsed, and it shows as
            // checked while the toolbar is visible.
            var salvoBarMenuItem = new MenuItemViewModel(Resources.Views_SalvoBar,
                                                         UserInteractionTelemetryResources.SequenceNavigation,
                                                         o => ToolBarVisibitlity = ToolBarVisibitlity == Visibility.Visible ? Visibility.Collapsed : Visibility.Visible)
            {
                IsCheckedFunc = () => ToolBarVisibitlity == Visibility.Visible
            };
            MenuItems.Add(salvoBarMenuItem);
        }

        public SequenceViewFrame ViewFrame => LayoutItem?.ViewFrame as SequenceViewFrame;

        public ViewBase CurrentPage
        {
            get => Get<ViewBase>();
            set { Set(value); }
        }

        public ViewBase NextPage
        {
            get => Get<ViewBase>();
            set { Set(value); }
        }

        public Visibility ToolBarVisibitlity
        {
            get
            {
                // The choice is stored per sequence frame id as a bool in user settings; a frame
                // with no id or no stored entry shows the bar.
                if (ViewFrame?.Id != null && liveViewUserSettings.SalvoBarParameters.TryGetValue(ViewFrame.Id.Value, out var value))
                {
                    return value ? Visibility.Visible : Visibility.Collapsed;
                }
                return Visibility.Visible;
            }

            set
            {
                // With no frame id nothing is stored, and only the change notification is raised.
                if (ViewFrame?.Id != null)
                {
                    liveViewUserSettings.SalvoBarParameters[ViewFrame.Id.Value] = value == Visibility.Visible;
                }
                OnPropertyChanged(nameof(ToolBarVisibitlity));
            }
        }

        public ICommand NextCommand { get; }
        public ICommand PreviousCommand { get; }

        public override bool IsSelected
        {
            get => Get<bool>();
            set
            {
                // Selection is copied to the shown child, so the selected frame is the one on
                // screen.
                Set(value);
                if (CurrentPage != null)
                {
                    CurrentPage.IsSelected = value;
                }
            }
        }

        public override bool IsExpanded
        {
            get => Get<bool>();
            set
            {
                // This is raised before the backing value changes, so handlers get the new value
                // in the args while IsExpanded still returns the old one.
                OnViewNavigatedChanged(new EventArgs<bool>(value));

                // Expanding this view, or having its current page expanded, hides the toolbar and
                // disables play, which saves the pause state and pauses. Collapsing re-enables
                // play unless in playback mode.
                if (CurrentPage?.IsExpanded == true || value)
                {
                    ToolBarVisibitlity = Visibility.Collapsed;
                    IsPlayEnabled = false;
                }
                else
                {
                    ToolBarVisibitlity = Visibility.Visible;
                    IsPlayEnabled = !IsPlaybackMode;
                }
                   
                Set(value);

                if (Parent != null)
                {
                    // Expansion is passed up, so the parent expands or collapses with this view.
                    Parent.IsExpanded = value;
                }
            }
        }

        public bool IsPaused
        {
            get => Get<bool>();
            set
            {
                Set(value);
                // Each assignment, even of the same value, cancels the running loop, and only
                // false starts a new one. The countdown resumes from the current TimeRemaining,
                // not from a fresh dwell time.
                PausePlayText = value ? Resources.Continue : Resources.SalvoViewFrameControl_Hold;

                StopTimer();

                if (!value)
                {
                    StartTimer();
                }
                    
            }
        }

        public bool IsPlayEnabled
        {
            get => Get<bool>();
            set
            {
                // The early return stops a repeated disable from overwriting savedPausedState with
                // the forced true.
                if (value == IsPlayEnabled)
                {
                    return;
                }

                Set(value);

                if (!value)
                {
                    // Example: while running (IsPaused false), disabling saves false and pauses;
                    // enabling later sets IsPaused false again, which restarts the loop.
                    savedPausedState = IsPaused;
                    IsPaused = true;
                    return;
                }

                IsPaused = savedPausedState;
            }
        }

        public string PausePlayText
        {
            get => Get<string>();
            set => Set(value);
        }

        public TimeSpan TimeRemaining
        {
            get => Get<TimeSpan>();
            set
            {
                Set(value);
                // The text is rebuilt from TotalSeconds on each tick of the loop.
                TimeRemaningText = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resources.SalvoViewFrameControl_NextSwitch, value.TotalSeconds);
            }
        }

        public string TimeRemaningText
        {
            get => Get<string>();
            set => Set(value);
        }

        public override bool IsPlaybackMode
        {
            get => base.IsPlaybackMode;
            set
            {
                base.IsPlaybackMode = value;
                // Entering playback hands the current page's camera to the playback service and
                // stops rotation; leaving it re-enables play only when not expanded.
                if (value)
                {
                    SetCameraSelection(CurrentPage);
                    IsPlayEnabled = false;
                    return;
                }

                IsPlayEnabled = !IsExpanded;
            }
        }

        public override void Initialize()
        {
            // With no children nothing is shown and CurrentPage stays null, which later methods
            // check for.
            if (!Children.Any())
            {
                return;
            }

            // All children start hidden and stopped. Afterwards the first page and the neighbour
            // prepared by SetNextPage are playing, and only the first page is visible.
            foreach (var childViewModel in Children)
            {
                childViewModel.Visibility = Visibility.Hidden;
                childViewModel.PlayState = ViewFramePlayState.Stopped;
            }

            CurrentPage = Children.First();
            SetNextPage();
            CurrentPage.PlayState = ViewFramePlayState.Playing;
            CurrentPage.Visibility = Visibility.Visible;
        }

        public override void OnLoaded()
        {
            base.OnLoaded();

            sequenceHotkeyService.HotkeyTriggered += OnHotkeyTriggered;
            Children.CollectionChanged += OnCollectionChanged;
            playbackService.CameraSelectionChanged += OnCameraSelectionChanged;
            ResetTimeRemaining();
            // savedPausedState carries the pause state across an unload and reload; playback mode
            // always forces a pause.
            IsPaused = IsPlaybackMode || savedPausedState;
            SetCameraSelection(CurrentPage);
        }

        public override void OnUnloaded()
        {
            base.OnUnloaded();

            sequenceHotkeyService.HotkeyTriggered -= OnHotkeyTriggered;
            Children.CollectionChanged -= OnCollectionChanged;
            playbackService.CameraSelectionChanged -= OnCameraSelectionChanged;
            // The user's pause state is saved before pausing, so the background loop is cancelled
            // while unloaded.
            savedPausedState = IsPaused;
            IsPaused = true;
        }

        #region Fields

        private readonly ILiveViewUserSettings liveViewUserSettings;
        private readonly ISequenceHotkeyService sequenceHotkeyService;
        private readonly IPtzService ptzService;
        private readonly IDispatcherService dispatcherService;
        private readonly IPlaybackService playbackService;
        private readonly ICustomizationClientSettings clientSettings;

        /// <summary>
        /// refreshTime is both the tick interval and the amount taken off TimeRemaining on each
        /// tick.
        /// </summary>
        private readonly TimeSpan refreshTime = TimeSpan.FromSeconds(1);
        private readonly TaskThrottler taskThrottler = new TaskThrottler(1);
        /// <summary>
        /// These hold the logical position when the neighbour IsSameAs the current page, so the
        /// order advances without swapping the shown view.
        /// </summary>
        private ViewBase cachedCurrentPage;
        private ViewBase cachedNextPage;
        private CancellationTokenSource cts;
        private bool savedPausedState;
        private bool forwardDirection = true;


        #endregion

        #region Private Methods

        /// <summary>
        /// Any previous loop is cancelled and disposed before a new one starts, so each view model
        /// keeps at most one live token. Faults in the loop go to CrashOnFaulted.
        /// </summary>
        private void StartTimer()
        {
            cts?.Cancel();
            cts?.Dispose();
            cts = new CancellationTokenSource();
            UpdateLoopAsync(cts.Token).CrashOnFaulted();
        }

        private void StopTimer()
        {
            cts?.Cancel();
            cts?.Dispose();
            cts = null;
        }

        /// <summary>
        /// Runs on the thread pool: each tick takes refreshTime off a positive TimeRemaining, and
        /// at zero it changes page, which resets the countdown. Example: a 5 s dwell gives 4, 3, 2,
        /// 1, 0, and the sixth tick switches page.
        /// </summary>
        private Task UpdateLoopAsync(CancellationToken ct)
        {
            return Task.Run(async () =>
            {
                try
                {
                    while (true)
                    {
                        await Task.Delay(refreshTime, ct);

                        if (TimeRemaining > TimeSpan.Zero)
                        {
                            TimeRemaining -= refreshTime;
                        }
                        else
                        {
                            ChangeCurrentPage();
                        }

                        // Awaiting an empty dispatch at Background priority makes each tick wait
                        // until the UI dispatcher reaches that priority.
                        await dispatcherService.DispatchOnUIThreadAsync(() => { }, System.Windows.Threading.DispatcherPriority.Background);
                    }
                }
                catch (OperationCanceledException)
                {
                    // cts canceled – allow task to exit
                }
            }, ct);
        }

        /// <summary>
        /// The loop is stopped during the change so an automatic switch cannot interleave with it.
        /// It restarts from the fresh dwell time that ChangeCurrentPage sets.
        /// </summary>
        private Task ManuallyChangeCurrentPageAsync(bool forward = true)
        {
            return taskThrottler.Run(() => Task.Run(() =>
            {
                if (!IsPaused)
                {
                    StopTimer();
                }

                ChangeCurrentPage(forward);

                if (!IsPaused)
                {
                    StartTimer();
                }
            }));
        }

        /// <summary>
        /// Records the direction and picks the neighbour of the logical current page, where
        /// cachedCurrentPage wins over CurrentPage. When no neighbour is found nothing changes.
        /// </summary>
        private void SetNextPage(bool forward = true)
        {
            forwardDirection = forward;
            var currentPage = cachedCurrentPage ?? CurrentPage;
            var nextChild = forward ? NextChild(currentPage) : PreviousChild(currentPage);
            if (nextChild == null)
            {
                return;
            }

            var oldNextPage = NextPage;
            // With more than two children the previously prepared page is stopped. With two or
            // fewer it stays playing, since it is the current page or about to be.
            if (oldNextPage != null && Children.Count() > 2)
            {
                oldNextPage.PlayState = ViewFramePlayState.Stopped;
            }

            // A neighbour that is the same view needs no preloading: it is kept in cachedNextPage
            // and NextPage stays null.
            if (currentPage?.IsSameAs(nextChild) == true)
            {
                NextPage = null;
                cachedNextPage = nextChild;
                return;
            }

            NextPage = nextChild;
            nextChild.PlayState = ViewFramePlayState.Playing;
            cachedNextPage = null;
        }

        private void ChangeCurrentPage(bool forward = true)
        {
            // A change of direction makes the prepared page wrong, so the other neighbour is
            // prepared first. Example: moving forward on B with C prepared, Previous prepares A,
            // switches to A, then prepares the page before A.
            if (forwardDirection != forward)
            {
                SetNextPage(forward);
            }

            if (NextPage != null)
            {
                ChangeToPage(NextPage);
            }
            else
            {
                // There is no separate view to switch to, so only the logical position moves and
                // the shown view stays.
                cachedCurrentPage = cachedNextPage;
            }

            // The preset comes from the layout item of the logical current page.
            GotoPtzPreset((cachedCurrentPage ?? CurrentPage)?.LayoutItem as SequenceLayoutItem);
            
            SetNextPage(forward);
            ResetTimeRemaining();
        }

        /// <summary>
        /// Clears the logical override, schedules the outgoing page to stop, hides it, shows the
        /// new page and carries the container's selection over to it.
        /// </summary>
        private void ChangeToPage(ViewBase pageNextPage)
        {
            cachedCurrentPage = null;
            CloseIfNeeded();

            var isSelected = IsSelected;

            if (CurrentPage?.IsSelected == true)
            {
                CurrentPage.IsSelected = false;
            }

            if (CurrentPage != null)
            {
                CurrentPage.Visibility = Visibility.Hidden;
            }

            CurrentPage = pageNextPage;
            NextPage = null;
            CurrentPage.Visibility = Visibility.Visible;
            if (isSelected)
            {
                CurrentPage.IsSelected = true;
            }

        }

        private void SetCameraSelection(ViewBase viewBase)
        {
            // Acts only when this view is selected, in playback mode, and the page holds a single
            // camera frame. The selection is posted at ContextIdle priority, not run inline.
            if (!IsSelected || !IsPlaybackMode || viewBase?.ViewFrame is not CameraViewFrame cameraViewFrame)
            {
                return;
            }
            dispatcherService.BeginDispatchOnUIThread(() =>
            {
                playbackService.SelectCamera(cameraViewFrame.Camera, TabId);
            }, System.Windows.Threading.DispatcherPriority.ContextIdle);
        }

        private void ResetTimeRemaining()
        {
            // The layout item must be a SequenceLayoutItem, or the cast throws. A null page or
            // item leaves TimeRemaining unchanged; DwellTime is read as seconds.
            var sequenceLayoutItem = (SequenceLayoutItem)(cachedCurrentPage ?? CurrentPage)?.LayoutItem;
            if (sequenceLayoutItem == null)
            {
                return;
            }
            TimeRemaining = TimeSpan.FromSeconds(sequenceLayoutItem.DwellTime);
        }

        private void GotoPtzPreset(SequenceLayoutItem sequenceLayoutItem)
        {
            // Presets are applied only in live mode.
            if (IsPlaybackMode || sequenceLayoutItem == null)
            {
                return;
            }

            var cameraViewFrame = CurrentPage?.LayoutItem?.ViewFrame as CameraViewFrame;
            if (cameraViewFrame?.Camera == null)
            {
                return;
            }

            // A camera without mechanical PTZ gets the digital preset with the matching name, or
            // null if none matches, as the page's initial preset. A mechanical camera is moved
            // through the PTZ service only when a preset name is set.
            if (!cameraViewFrame.Camera.Capabilities.HasPtz)
            {
                var preset = cameraViewFrame.Camera.DigitalPtzPresets.FirstOrDefault(p => p?.Name == sequenceLayoutItem.PresetName);
                CurrentPage.InitialDigitalPtzPreset = preset;
                return;
            }

            if (string.IsNullOrEmpty(sequenceLayoutItem?.PresetName))
            {
                return;
            }

            ptzService.TryGotoPresetAsync(cameraViewFrame.Camera, sequenceLayoutItem.PresetName, sequenceLayoutItem.PresetToken).CrashOnFaulted();
        }

        private void CloseIfNeeded()
        {
            // With two or fewer children the outgoing page keeps playing, since it will soon be
            // current or next again. Otherwise it is stopped 300 ms later on the thread pool.
            if (Children?.Count() <= 2 || CurrentPage==null)
            {
                return;
            }

            var page = CurrentPage;
            Task.Run(async () =>
            {
                await Task.Delay(300);
                page.PlayState = ViewFramePlayState.Stopped;
            }).CrashOnFaulted();

        }

        /// <summary>
        /// True when the page's own frame is a camera frame whose Camera is this camera instance,
        /// or when SequenceHelper.FindPage finds the camera in the page's container frame.
        /// </summary>
        private static bool CameraExistsInPage(CameraModel camera, ViewBase page)
        {
            if ((page.ViewFrame as CameraViewFrame)?.Camera == camera)
            {
                return true;
            }

            var containerViewFrame = page.ViewFrame as ContainerViewFrame;
            if (SequenceHelper.FindPage(camera, containerViewFrame))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns the first child, in collection order, that shows the camera, or null if none
        /// does.
        /// </summary>
        private ViewBase FindPage(CameraModel camera)
        {
            foreach (var childItem in Children)
            {
                if (CameraExistsInPage(camera, childItem))
                {
                    return childItem;
                }
            }

            return null;
        }

        private void OnHotkeyTriggered(object sender, Application.Hotkey.HotkeyEventArgs e)
        {
            // A hotkey is ignored when the view is inactive and joystick background control is
            // off, or when it sits unselected in a grid. So in a grid only the selected sequence
            // responds.
            if ((!IsActive && !clientSettings.JoystickBackgroundControl) || (!IsSelected && Parent?.ViewFrame is GridViewFrame))
            {
                Log.Trace(() => $"Hotkey '{e.Name}' ignored: IsActive={IsActive}, IsSelected={IsSelected}, JoystickBackgroundControl={clientSettings.JoystickBackgroundControl}");
                return;
            }

            switch (e.Name)
            {
                case Application.Hotkey.Settings.HotkeyName.SequenceStartStop:
                    this.IsPaused = !this.IsPaused;
                    e.SetHandled();
                    break;
                case Application.Hotkey.Settings.HotkeyName.SequenceNext:
                    // The change is not awaited: it runs in the background through the throttler,
                    // and the hotkey is marked handled at once.
                    this.ManuallyChangeCurrentPageAsync();
                    e.SetHandled();
                    break;
                case Application.Hotkey.Settings.HotkeyName.SequencePrevious:
                    this.ManuallyChangeCurrentPageAsync(false);
                    e.SetHandled();
                    break;
            }
        }

        private static void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Added children start hidden and stopped, matching Initialize.
            if (e.NewItems?.Count > 0)
            {
                foreach (var childViewModel in e.NewItems.Cast<ViewBase>().ToList())
                {
                    childViewModel.Visibility = Visibility.Hidden;
                    childViewModel.PlayState = ViewFramePlayState.Stopped;
                }
            }
        }

        private void OnCameraSelectionChanged(object sender, CameraSelectionEventArgs e)
        {
            // Only selections for this tab, made while in playback mode, are followed.
            if (e.TabId != TabId || !IsPlaybackMode || e.Cameras == null)
            {
                return;
            }

            // Inside another container the sequence does not switch pages; it only marks itself
            // selected when its current page shows one of the cameras.
            if (Parent is ContainerViewBase)
            {
                var isNeedToSelect = false;
                foreach (var camera in e.Cameras)
                {
                    if (CurrentPage != null && CameraExistsInPage(camera, CurrentPage))
                    {
                        isNeedToSelect = true;
                        break;
                    }
                }

                if (IsSelected != isNeedToSelect)
                {
                    IsSelected = isNeedToSelect;
                }

                return;
            }

            // Otherwise the view jumps to the first selected camera it holds, preferring the
            // current page, and the loop is stopped and restarted around the jump.
            if (!IsPaused)
            {
                StopTimer();
            }

            var isSelected = false;
            foreach (var camera in e.Cameras)
            {
                var page = CurrentPage != null && CameraExistsInPage(camera, CurrentPage) ? CurrentPage : FindPage(camera);
                if (page != null)
                {
                    isSelected = true;
                    if (CurrentPage == page)
                    {
                        break;
                    }

                    var oldNextPage = NextPage;
                    // The target starts playing before it becomes current. The page prepared
                    // before the jump is stopped unless it is still the next page or has become
                    // the current one.
                    page.PlayState = ViewFramePlayState.Playing;
                    ChangeToPage(page);
                    SetNextPage(forwardDirection);
                    if (oldNextPage != null && oldNextPage != NextPage && oldNextPage != CurrentPage)
                    {
                        oldNextPage.PlayState = ViewFramePlayState.Stopped;
                    }
                    ResetTimeRemaining();
                    break;
                }
            }

            // Selection ends up matching whether any selected camera was found in this sequence.
            if (IsSelected != isSelected)
            {
                IsSelected = isSelected;
            }

            if (!IsPaused)
            {
                StartTimer();
            }
        }

        #endregion
    }
}
