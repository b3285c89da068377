namespace Client.Views.Navigation.Playback.Private
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Threading;
    using System.Windows.Input;
    using System.Windows.Threading;
    using Telvonex.Core;
    using Telvonex.Core.Logging;
    using Telvonex.MediaEngine.Streaming.Data;
    using Telvonex.UI.Mvvm;
    using Telvonex.UI.Mvvm.ConcurrentObservableCollection;
    using Telvonex.UI.UIDispatcher;
    using CA.Core.Properties;
    using Client.Common.Cameras.Data;
    using Client.Common.UI;
    using Client.Common.UI.Controls.TimeLine;
    using Client.Common.UI.Controls.TimeLine.TimelineFilter;
    using Client.Recordings.Export;
    using Client.Themes.Svg;

    /// <summary>
    /// Contains logic for playback control. 
    /// </summary>
    internal class PlaybackControlViewModel : ViewModelBase, IPlaybackControlViewModel, IPlaybackHotkeyControl
    {
        /// <summary>
        /// The dispatcher service
        /// </summary>
        private readonly IDispatcherService dispatcherService;

        /// <summary>
        /// The timeline page event service
        /// </summary>
        private readonly ITimelinePageEventService timelinePageEventService;

        /// <summary>
        /// The playback hotkey helper
        /// </summary>
        private readonly PlaybackHotkeyHelper playbackHotkeyHelper;

        /// <summary>
        /// The number of jumps ongoing
        /// </summary>
        private int numberOfJumpsOngoing;

        /// <summary>
        /// Playback rates
        /// </summary>
        public IConcurrentObservableCollection<double> PlaybackRates { get; } = new ConcurrentObservableCollection<double>();

        /// <summary>
        /// Initializes a new instance of the <see cref="PlaybackControlViewModel"/> class.
        /// </summary>
        /// <param name="hotkeyHelperProvider">Support of hot key service</param>
        /// <param name="dispatcherService">The dispatcher service</param>
        /// <param name="bookmarkControlViewModel">Bookmark module viewModel</param>
        /// <param name="bodywornMetadataControlViewModel">The bodyworn metadata control view model.</param>
        /// <param name="exportTimelineModule">The export time line module</param>
        /// <param name="timelineFilterControlViewModel">The timeline filter control view model.</param>
        /// <param name="timelinePageEventService">The timeline page event service</param>
        public PlaybackControlViewModel(
            Func<IPlaybackHotkeyControl, PlaybackHotkeyHelper> hotkeyHelperProvider,
            IDispatcherService dispatcherService,
            IBookmarkControlViewModel bookmarkControlViewModel,
            IBodywornMetadataControlViewModel bodywornMetadataControlViewModel,
            IExportTimelineModule exportTimelineModule,
            ITimelineFilterControlViewModel timelineFilterControlViewModel,
            ITimelinePageEventService timelinePageEventService)
        {
            this.dispatcherService = dispatcherService;
            this.timelinePageEventService = timelinePageEventService;
            this.playbackHotkeyHelper = hotkeyHelperProvider.Invoke(this);
            this.BookmarkControlViewModel = bookmarkControlViewModel;
            this.BodywornMetadataControlViewModel = bodywornMetadataControlViewModel;
            this.ExportTimelineModule = exportTimelineModule;
            this.TimelineFilterControlViewModel = timelineFilterControlViewModel;
            this.StepForwardTime = 1;
            this.StepBackwardTime = -1;

            this.PlaybackRates.Add(8);
            this.PlaybackRates.Add(4);
            this.PlaybackRates.Add(2);
            this.PlaybackRates.Add(1);
            this.PlaybackRates.Add(0.5);
            this.PlaybackRates.Add(0.25);
            this.PlaybackRates.Add(0.1);
            // Count - 4 picks the fourth entry from the end, which is 1 in the seven-entry list,
            // giving normal speed. This runs before UpdateSpeedRate inserts any rates, so the
            // index is counted on the original seven.
            this.PlaybackRate = this.PlaybackRates[this.PlaybackRates.Count - 4];
            // TimelineViewModel is still null here, so this takes the single-camera branch and
            // adds 64, 32 and 16.
            this.UpdateSpeedRate();

            this.PlayPauseCommand = new RelayCommand(this.TogglePlayPause, () => this.StreamControllers.GraphState is FilterGraphState.Paused or FilterGraphState.Running or FilterGraphState.AdvancedRate);
            // The command parameter must be the string "true" or "false"; anything else makes
            // bool.Parse throw.
            this.GoToEventCommand = new RelayCommand(o => this.GoToEvent(bool.Parse((string)o)), o => this.CanGoToEvent(bool.Parse((string)o)));
            // The command checks IsPaused, while the public Step method requires GraphState to be
            // Paused, so the two can disagree.
            this.StepCommand = new RelayCommand(o => this.StreamControllers.Step((int)o), o => !this.StreamControllers.IsEmpty && this.StreamControllers.IsPaused);

            this.StepForwardMenuItems = new List<MenuItemViewModel>
            {
                this.CreateStepForwardMenuItem(20),
                this.CreateStepForwardMenuItem(10),
                this.CreateStepForwardMenuItem(5),
                this.CreateStepForwardMenuItem(4),
                this.CreateStepForwardMenuItem(3),
                this.CreateStepForwardMenuItem(2),
                this.CreateStepForwardMenuItem(1),
            };

            this.StepBackwardMenuItems = new List<MenuItemViewModel>
            {
                this.CreateStepBackwardMenuItem(20),
                this.CreateStepBackwardMenuItem(10),
                this.CreateStepBackwardMenuItem(5),
                this.CreateStepBackwardMenuItem(4),
                this.CreateStepBackwardMenuItem(3),
                this.CreateStepBackwardMenuItem(2),
                this.CreateStepBackwardMenuItem(1),
            };
        }

        /// <summary>
        /// Gets the end date parsed as DateTime.
        /// </summary>
        /// <value>
        /// The calender end date.
        /// </value>
        public DateTime? CalenderEndDate => this.TimelineViewModel.EndDate.Date.AddDays(1).ToLocalTime();

        /// <summary>
        /// Gets or sets the camera streams control
        /// </summary>
        public IAggregatedStreamController StreamControllers
        {
            get => this.Get<IAggregatedStreamController>();
            set
            {
                this.Set(value);
                // The child view models get the same controller as this one, so all of them act on
                // the same streams.
                this.BookmarkControlViewModel.StreamControllers = value;
                this.BodywornMetadataControlViewModel.StreamControllers = value;
            }
        }

        /// <summary>
        /// Gets or sets the timeline view model
        /// </summary>
        public ITimelineViewModel TimelineViewModel
        {
            get => this.Get<ITimelineViewModel>();
            set
            {
                this.Set(value);
                // Null is allowed and then registers nothing; the modules registered with an
                // earlier timeline are not removed from it.
                value?.RegisterModule(this.ExportTimelineModule);
                value?.RegisterModule(this.BookmarkControlViewModel);
                value?.RegisterModule(this.BodywornMetadataControlViewModel);
            }
        }

        /// <summary>
        /// Gets the bookmark control view model.
        /// </summary>
        /// <value>The bookmark control view model.</value>
        public IBookmarkControlViewModel BookmarkControlViewModel { get; }

        /// <summary>
        /// Gets the bodyworn metadata control view model.
        /// </summary>
        /// <value>The bodyworn metadata control view model.</value>
        public IBodywornMetadataControlViewModel BodywornMetadataControlViewModel { get; }

        /// <summary>
        /// Gets the exported timeline module.
        /// </summary>
        /// <value>The exported timeline module.</value>
        public IExportTimelineModule ExportTimelineModule { get; }

        /// <summary>
        /// Gets the timeline filter control view model.
        /// </summary>
        public ITimelineFilterControlViewModel TimelineFilterControlViewModel { get; }

        /// <summary>
        /// Gets the command for playing/pausing
        /// </summary>
        public ICommand PlayPauseCommand { get; }

        /// <summary>
        /// Gets the command for going to previous/next event
        /// </summary>
        public ICommand GoToEventCommand { get; }

        /// <summary>
        /// Gets the command for step forward/backward
        /// </summary>
        public ICommand StepCommand { get; }

        /// <summary>
        /// Gets or sets the command for closing the playback view, used when in multiscreen
        /// </summary>
        public ICommand CloseCommand
        {
            get => this.Get<ICommand>();
            set => this.Set(value);
        }

        /// <summary>
        /// Gets the step forward menu items
        /// </summary>
        public IEnumerable<MenuItemViewModel> StepForwardMenuItems { get; }

        /// <summary>
        /// Gets the step backward menu items
        /// </summary>
        public IEnumerable<MenuItemViewModel> StepBackwardMenuItems { get; }

        /// <summary>
        /// Gets a value indicating whether view is jumping
        /// </summary>
        public bool IsJumping => this.numberOfJumpsOngoing > 0 || this.BookmarkControlViewModel.IsJumping || this.BodywornMetadataControlViewModel.IsJumping;

        /// <summary>
        /// Gets or sets a value indicating whether module is active
        /// </summary>
        public bool IsActive { get; set; }

        /// <summary>
        /// Gets the play button icon
        /// </summary>
        public string PlayButtonIconKey
        {
            get
            {
                // With no streams, the button shows Play.
                if (this.StreamControllers.IsEmpty || this.StreamControllers.IsStreamPaused)
                {
                    return IconKeys.Play2IconTemplate;
                }

                return IconKeys.PauseIconTemplate;
            }
        }

        /// <summary>
        /// Gets the play button tool tip
        /// </summary>
        public string PlayButtonToolTip
        {
            get
            {
                if (this.StreamControllers.IsEmpty || this.StreamControllers.IsStreamPaused)
                {
                    return Properties.Resources.PlaybackControlViewModel_PlayButtonToolTip_Play;
                }

                return Properties.Resources.PlaybackControlViewModel_PlayButtonToolTip_Pause;
            }
        }

        /// <summary>
        /// Gets or sets value of the calender showing state
        /// </summary>
        public bool IsCalenderShowing
        {
            get => this.Get<bool>();
            set
            {
                this.Set(value);

                if (!value)
                {
                    this.DisplayDate = this.SelectedDate;
                }
            }
        }

        /// <summary>
        /// Gets or sets the display date for the calender
        /// </summary>
        public DateTime? DisplayDate
        {
            get => this.Get<DateTime?>();
            set => this.Set(value);
        }

        /// <summary>
        /// Gets or sets the playback position
        /// </summary>
        public DateTime? SelectedDate
        {
            get => this.Get<DateTime?>();
            set
            {
                // Positions are held in UTC for the streams and the timeline, while SelectedDate
                // holds local time for the calendar. A time past the timeline end is clamped to
                // EndDate, and the timeline pages are refreshed so the end can move forward.
                if (value.HasValue)
                {
                    var localDateTime = value.Value;
                    var pos = localDateTime.ToUniversalTime();
                    if (pos > this.TimelineViewModel.EndDate)
                    {
                        pos = this.TimelineViewModel.EndDate;
                        localDateTime = pos.ToLocalTime();
                        this.TimelineViewModel.RefreshTimelinePages(false);
                    }

                    // The jump is started before the new value is stored, so a jump that throws
                    // leaves SelectedDate at its old value.
                    this.GoToPositionInternal(pos);
                    this.Set(localDateTime);
                    
                    // While the calendar is open, the month it shows is left alone; closing it
                    // copies SelectedDate back into DisplayDate through IsCalenderShowing.
                    if (!this.IsCalenderShowing)
                    {
                        this.DisplayDate = localDateTime;
                    }
                }
                else
                {
                    this.Set<DateTime?>(null);
                    if (!this.IsCalenderShowing)
                    {
                        this.DisplayDate = null;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets step forward time
        /// </summary>
        public int StepForwardTime
        {
            get => this.Get<int>();
            set
            {
                this.Set(value);
                this.StepForwardTimeToolTip = value == 1 ?
                                                  Properties.Resources.PlaybackControlViewModel_StepForwardTimeToolTip_One :
                                                  Properties.Resources.PlaybackControlViewModel_StepForwardTimeToolTip_Multi.FormatUI(value);
            }
        }

        /// <summary>
        /// Gets or sets step backward time
        /// </summary>
        public int StepBackwardTime
        {
            get => this.Get<int>();
            set
            {
                this.Set(value);
                this.StepBackwardTimeToolTip = value == -1 ?
                                                   Properties.Resources.PlaybackControlViewModel_StepBackwardTimeToolTip_One :
                                                   Properties.Resources.PlaybackControlViewModel_StepBackwardTimeToolTip_Multi.FormatUI(-value);
            }
        }

        /// <summary>
        /// Gets or sets step forward time tool tip
        /// </summary>
        public string StepForwardTimeToolTip
        {
            get => this.Get<string>();
            set => this.Set(value);
        }

        /// <summary>
        /// Gets or sets step backward tool tip
        /// </summary>
        public string StepBackwardTimeToolTip
        {
            get => this.Get<string>();
            set => this.Set(value);
        }

        /// <summary>
        /// Gets or sets playback rate
        /// </summary>
        public double PlaybackRate
        {
            get => this.Get<double>();
            set
            {
                // Rates differing by less than 0.01 count as equal, so a value that round-trips
                // through the UI slightly altered does not raise a change notification.
                if (Math.Abs(value - this.PlaybackRate) < 0.01)
                {
                    return;
                }

                this.Set(value);
            }
        }

        /// <summary>
        /// Called when view is loaded
        /// </summary>
        public override void OnLoaded()
        {
            base.OnLoaded();

            this.TimelineFilterControlViewModel.SetModuleFilterTypes(this.TimelineViewModel.GetModuleFilters());

            if (!this.SelectedDate.HasValue)
            {
                // The default start is ten minutes before now. It is stored without jumping, so
                // the streams do not move to this time when the view loads.
                this.Set(DateTime.Now.AddMinutes(-10), nameof(this.SelectedDate));
            }

            // Each subscription here is removed in OnUnloaded. Both handlers dispatch to the UI
            // thread because stream events may arrive on other threads.
            this.StreamControllers.StateChanged += this.RefreshCommands;
            this.StreamControllers.PropertyChanged += this.RefreshCommands;
            this.TimelineViewModel.PropertyChanged += this.OnPropertyChanged;
            this.timelinePageEventService.PageUpdated += this.RefreshCommands;

            this.playbackHotkeyHelper.Initialize();
        }

        /// <summary>
        /// Called when view is unloaded
        /// </summary>
        public override void OnUnloaded()
        {
            base.OnUnloaded();

            this.StreamControllers.StateChanged -= this.RefreshCommands;
            this.StreamControllers.PropertyChanged -= this.RefreshCommands;
            this.TimelineViewModel.PropertyChanged -= this.OnPropertyChanged;
            this.timelinePageEventService.PageUpdated -= this.RefreshCommands;

            this.playbackHotkeyHelper.Uninitialize();
        }

        /// <summary>
        /// Steps stream forward or backward
        /// </summary>
        /// <param name="steps">Number of steps</param>
        public void Step(int steps)
        {
            if (!this.StreamControllers.IsEmpty && this.StreamControllers.GraphState == FilterGraphState.Paused)
            {
                this.StreamControllers.Step(steps);
            }
        }

        /// <summary>
        /// Goes to a specific date in time
        /// </summary>
        /// <param name="pos">Date to go to</param>
        /// <param name="pauseDuringJump">Set if the video stream should be paused while executing the go-to operation. Default is true.</param>
        public void GoToPosition(DateTime pos, bool pauseDuringJump = true)
        {
            // Unlike the SelectedDate setter, a position at or beyond the end is not clamped; the
            // pages are only refreshed.
            if (pos >= this.TimelineViewModel.EndDate)
            {
                this.TimelineViewModel.RefreshTimelinePages(false);
            }

            var localDateTime = pos.ToLocalTime();
            // The value is stored through Set directly so the SelectedDate setter, which would
            // jump a second time, is bypassed.
            this.Set(localDateTime, nameof(this.SelectedDate));
            this.GoToPositionInternal(pos);
        }

        /// <summary>
        /// Refreshes the menut items
        /// </summary>
        /// <param name="items">Menu items</param>
        private static void RefreshMenuItems(IEnumerable<MenuItemViewModel> items)
        {
            foreach (var item in items)
            {
                item.RefreshIsChecked();
            }
        }

        /// <summary>
        /// Updates the speed rate.
        /// </summary>
        private void UpdateSpeedRate()
        {
            // With no camera list or at most one camera, the rates 64, 32 and 16 are offered; with
            // several cameras every rate above 8 is removed. Example: one camera gives 64, 32, 16,
            // 8, 4, 2, 1, 0.5, 0.25, 0.1.
            if (this.TimelineViewModel?.Cameras == null || this.TimelineViewModel.Cameras.Count() <= 1)
            {
                // The high rates are already present, so inserting them again would duplicate
                // them; the clamp below is also skipped in this case.
                if (this.PlaybackRates.Any(r => r > 8))
                {
                    return;
                }

                // Inserting at index 0 in the order 16, 32, 64 leaves the list sorted from fastest
                // to slowest, which the clamp below relies on by treating First() as the maximum.
                this.PlaybackRates.Insert(0, 16);
                this.PlaybackRates.Insert(0, 32);
                this.PlaybackRates.Insert(0, 64);
            }
            else
            {
                var highRates = this.PlaybackRates.Where(r => r > 8).ToList();
                foreach (var r in highRates)
                {
                    this.PlaybackRates.Remove(r);
                }
            }

            // When the high rates have just been removed, a selected rate such as 32 is lowered to
            // the new maximum of 8.
            if (this.PlaybackRate > this.PlaybackRates.First())
            {
                this.PlaybackRate = this.PlaybackRates.First();
            }
        }

        /// <summary>
        /// Creates the step forward menu item.
        /// </summary>
        /// <param name="step">Step number</param>
        /// <returns>Menu item</returns>
        private MenuItemViewModel CreateStepForwardMenuItem(int step)
        {
            var text = step == 1 ? 
                           Properties.Resources.PlaybackControlViewModel_Step_OneFrame :
                           Properties.Resources.PlaybackControlViewModel_Step_MultipleFrames.FormatUI(step);
            return new MenuItemViewModel(text, _ =>
                                         {
                                             // The step captured in each menu item is stored as
                                             // positive for forward; the backward items store it
                                             // negated.
                                             this.StepForwardTime = step;
                                             RefreshMenuItems(this.StepForwardMenuItems);
                                         }, null)
                   {
                       IsCheckedFunc = () => this.StepForwardTime == step
                   };
        }

        /// <summary>
        /// Creates the step backward menu item.
        /// </summary>
        /// <param name="step">Step number.</param>
        /// <returns>Menu item</returns>
        private MenuItemViewModel CreateStepBackwardMenuItem(int step)
        {
            var text = step == 1 ?
                           Properties.Resources.PlaybackControlViewModel_Step_OneFrame :
                           Properties.Resources.PlaybackControlViewModel_Step_MultipleFrames.FormatUI(step);
            return new MenuItemViewModel(
                text,
                _ =>
                {
                    // Backward steps are stored as negative counts, matching the initial value of
                    // -1 and the negation applied to tooltips.
                    this.StepBackwardTime = -step;
                    RefreshMenuItems(this.StepBackwardMenuItems);
                }, null)
            {
                IsCheckedFunc = () => this.StepBackwardTime == -step
            };
        }
        
        /// <summary>
        /// Evaluates if the view can go to previous or next events
        /// </summary>
        /// <param name="backward">Set if backwards in time</param>
        /// <returns>True if can go to next/previous, else false</returns>
        private bool CanGoToEvent(bool backward)
        {
            if (backward && !this.TimelineViewModel.CanGoToStartOfPreviousEventOrRecording())
            {
                return false;
            }

            if (!backward && !this.TimelineViewModel.CanGoToStartOfNextEventOrRecording())
            {
                return false;
            }

            // A target event alone is not enough; the graph must also be in a playable state.
            return this.StreamControllers.GraphState is FilterGraphState.Paused or FilterGraphState.Running or FilterGraphState.AdvancedRate;
        }

        /// <summary>
        /// Goes to the previous or next event
        /// </summary>
        /// <param name="backward">Direction</param>
        private void GoToEvent(bool backward)
        {
            this.HandleJump(() =>
                            {
                                if (backward)
                                {
                                    this.TimelineViewModel.GoToStartOfPreviousEventOrRecording();
                                }
                                else
                                {
                                    this.TimelineViewModel.GoToStartOfNextEventOrRecording();
                                }

                                // After the timeline moves to the event, the streams follow the
                                // timeline's position.
                                this.StreamControllers.UtcPosition = this.TimelineViewModel.Position;
                            });
        }

        /// <summary>
        /// Helper method to go to a position
        /// </summary>
        /// <param name="pos">Position to go to</param>
        private void GoToPositionInternal(DateTime pos)
        {
            this.HandleJump(() =>
                            {
                                Log.Info("Go to position {0}", pos);
                                this.StreamControllers.UtcPosition = pos;
                                this.TimelineViewModel.Position = pos;
                            });
        }

        /// <summary>
        /// Common method that controls the jump actions
        /// </summary>
        /// <param name="jumpAction">Jump action</param>
        private void HandleJump(Action jumpAction)
        {
            // Every jump increments the counter before its action runs and always queues a
            // matching decrement, so nested or overlapping jumps keep the streams paused until the
            // last one settles. Only the first jump pauses, and only if the streams were not
            // already paused.
            try
            {
                if (this.numberOfJumpsOngoing <= 0 && !this.StreamControllers.IsPaused)
                {
                    // Pause(false) here, not Pause(true) as in TogglePlayPause, so the flag passed
                    // appears to distinguish a temporary pause for a jump from a user pause;
                    // playback resumes afterwards only when IsPaused reports false.
                    this.StreamControllers.Pause(false);
                }

                Interlocked.Increment(ref this.numberOfJumpsOngoing);

                jumpAction.Invoke();
            }
            finally
            {
                // The decrement is deferred to ContextIdle priority on the UI thread, so the
                // counter stays raised and IsJumping stays true until the dispatcher has processed
                // the position updates caused by the jump. It runs even when the jump action
                // throws, so the counter cannot stay stuck above zero.
                this.dispatcherService.BeginDispatchOnUIThread(
                    () =>
                    {
                        Interlocked.Decrement(ref this.numberOfJumpsOngoing);
                        // Only the last jump to finish may resume playback; earlier completions
                        // leave the streams paused because the counter is still positive.
                        if (this.numberOfJumpsOngoing <= 0 && !this.StreamControllers.IsPaused)
                        {
                            this.StreamControllers.Play(false, false);
                        }
                    },
                    DispatcherPriority.ContextIdle);
            }
        }

        /// <summary>
        /// Toggles play and pause of the stream
        /// </summary>
        private void TogglePlayPause()
        {
            // With no events at the current position, playback first moves to the next event. If
            // there is none at all, only a refresh of the timeline pages happens and the play
            // state does not change.
            if (!this.TimelineViewModel.CurrentEvents.Values.Flatten().Any())
            {
                Log.Info("No event, jump to next");
                if (!this.TimelineViewModel.GoToStartOfNextEventOrRecording())
                {
                    Log.Info("No events at all, refresh live page");
                    this.TimelineViewModel.RefreshTimelinePages(false);
                    return;
                }
            }

            // Running and AdvancedRate both count as playing here, so either is sent to Pause.
            if (this.StreamControllers.GraphState is FilterGraphState.Running or FilterGraphState.AdvancedRate)
            {
                Log.Info("Pause: {0} streams", this.StreamControllers.Count);
                this.StreamControllers.Pause(true);
            }
            else
            {
                Log.Info("Play: {0} streams", this.StreamControllers.Count);
                // Playback resumes from the timeline position, which may have moved while paused.
                this.StreamControllers.UtcPosition = this.TimelineViewModel.Position;
                this.StreamControllers.Play(true, true);
            }
        }

        /// <summary>
        /// Refreshes the commands
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="e">The event argument</param>
        private void RefreshCommands(object sender, EventArgs e)
        {
            this.dispatcherService.BeginDispatchOnUIThread(() =>
                                                           {
                                                               this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(this.PlayButtonIconKey)));
                                                               this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(this.PlayButtonToolTip)));
                                                               // CanExecute is evaluated again for every command
                                                               // once the state of the streams changes.
                                                               CommandManager.InvalidateRequerySuggested();
                                                           });
        }

        /// <summary>
        /// Called when properties in timeline model is changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="PropertyChangedEventArgs"/> instance containing the event data.</param>
        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(this.TimelineViewModel.Position):
                    // Only a real difference is written back, again through Set, so the setter
                    // does not start a new jump in a loop.
                    if (this.SelectedDate.HasValue && this.TimelineViewModel.Position.ToLocalTime() != this.SelectedDate.Value)
                    {
                        this.Set(this.TimelineViewModel.Position.ToLocalTime(), nameof(this.SelectedDate));
                    }

                    break;
                case nameof(this.TimelineViewModel.Cameras):
                    this.UpdateSpeedRate();
                    break;
                case nameof(this.TimelineViewModel.EndDate):
                    // CalenderEndDate depends on EndDate, so its change has to be raised here by
                    // hand.
                    this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(this.CalenderEndDate)));
                    break;
                default:
                    break;
            }
        }
    }
}
