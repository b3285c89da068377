/*
 * Drives the playback toolbar. It holds the play/pause, step and jump commands, the step and jump
 * menus, the speed list and the calendar date, and sends each user action to the aggregated stream
 * controller and the timeline view model. StreamControllers and TimelineViewModel are assigned
 * from outside and must both be set before OnLoaded, which subscribes to their events; OnUnloaded
 * removes the same handlers. Every seek goes through HandleJump, which keeps playback paused while
 * jumps are pending and resumes it on the UI thread after the last one. Timeline position changes
 * flow back into SelectedDate, and camera changes rebuild the speed list.
 */
using System;
using System.Windows;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows.Input;
using System.Windows.Threading;
using Telvonex.Core.Logging;
using Telvonex.MediaEngine.Streaming.Data;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Telvonex.UI.UIDispatcher;
using CA.Core.Properties;
using Client.Common.Cache.EventCategory;
using Client.Common.Telemetering;
using Client.Common.UI;
using Client.Common.UI.Controls.TimeLine;
using Client.Common.UI.Controls.TimeLine.TimelineFilter;
using Client.Common.UI.UIHelpers;
using Client.Properties;
using Client.Recordings.Export;
using Client.Themes.Svg;
using Client.Views.Tab.Playback.Event;

namespace Client.Views.Tab.Playback.Private
{
    internal class PlaybackControlViewModel : ViewModelBase, IPlaybackControlViewModel, INotifyPropertyChanged,
        IPlaybackHotkeyControl
    {
        private readonly IDispatcherService dispatcherService;
        private readonly ITimelinePageEventService timelinePageEventService;
        private readonly PlaybackHotkeyHelper playbackHotkeyHelper;
        /// <summary>
        /// Speed choices, highest first. UpdateSpeedRate adds 16, 32 and 64 at the front when there
        /// is at most one camera and removes every rate above 8 otherwise.
        /// </summary>
        public IConcurrentObservableCollection<double> PlaybackRates { get; } =
            new ConcurrentObservableCollection<double>();
        /// <summary>
        /// Counts jumps started by HandleJump whose resume step has not yet run on the UI thread.
        /// While it is above zero, IsJumping is true and a new jump does not pause again.
        /// </summary>
        private int numberOfJumpsOngoing;

        public PlaybackControlViewModel(
            Func<IPlaybackHotkeyControl, PlaybackHotkeyHelper> hotkeyHelperProvider,
            IDispatcherService dispatcherService,
            IBookmarkControlViewModel bookmarkControlViewModel,
            IBodyWornMetadataControlViewModel bodyWornMetadataControlViewModel,
            IExportTimelineModule exportTimelineModule,
            IEditEventTimelineModule editEventTimelineModule,
            ITimelineFilterControlViewModel timelineFilterControlViewModel,
            ITimelinePageEventService timelinePageEventService,
            IEventCategoryCacheService eventCategoryCacheService)
        {
            this.dispatcherService = dispatcherService;
            this.timelinePageEventService = timelinePageEventService;
            // The helper receives this instance, so its Initialize and Uninitialize calls are tied
            // to OnLoaded and OnUnloaded.
            playbackHotkeyHelper = hotkeyHelperProvider(this);
            BookmarkControlViewModel = bookmarkControlViewModel;
            BodyWornMetadataControlViewModel = bodyWornMetadataControlViewModel;
            ExportTimelineModule = exportTimelineModule;
            EditEventTimelineModule = editEventTimelineModule;
            TimelineFilterControlViewModel = timelineFilterControlViewModel;
            // Forward step sizes are stored as positive frame counts and backward sizes as
            // negative ones, matching the signs the backward menu items assign.
            StepForwardTime = 1;
            StepBackwardTime = -1;
            // Both jump kinds start selected, so the jump buttons first use the combined
            // event-or-recording queries.
            ChosenTimelineJumpOptions = new HashSet<TimelineJumpOption>
                { TimelineJumpOption.Recordings, TimelineJumpOption.DurationEvents };

            PlaybackRates.Add(8);
            PlaybackRates.Add(4);
            PlaybackRates.Add(2);
            PlaybackRates.Add(1);
            PlaybackRates.Add(0.5);
            PlaybackRates.Add(0.25);
            PlaybackRates.Add(0.1);
            // Count is 7 at this point, so index 3 selects the rate 1.
            PlaybackRate = PlaybackRates[PlaybackRates.Count()-4];

            // TimelineViewModel is still null here, so this takes the at-most-one-camera branch
            // and inserts 64, 32 and 16, leaving ten rates.
            UpdateSpeedRate();

            PlayPauseCommand = new RelayCommand(TogglePlayPause, () =>
            {
                FilterGraphState state = StreamControllers.GraphState;
                return state == FilterGraphState.Playing || state == FilterGraphState.Paused ||
                       state == FilterGraphState.Cleared;
            });
            // The command parameter is the string "true" or "false" and is parsed into the
            // backward flag; any other string makes bool.Parse throw.
            GoToEventCommand = new RelayCommand(o => GoToEvent(bool.Parse((string)o)),
                o => CanGoToEvent(bool.Parse((string)o)));
            // The parameter is cast to an int frame count. Stepping is allowed only when there is
            // at least one stream and the streams are paused.
            StepCommand = new RelayCommand(o => StreamControllers.Step((int)o),
                o => !StreamControllers.IsEmpty && StreamControllers.IsPaused);

            StepForwardMenuItems = new List<MenuItemViewModel>
            {
                CreateStepForwardMenuItem(20),
                CreateStepForwardMenuItem(10),
                CreateStepForwardMenuItem(5),
                CreateStepForwardMenuItem(4),
                CreateStepForwardMenuItem(3),
                CreateStepForwardMenuItem(2),
                CreateStepForwardMenuItem(1)
            };
            StepBackwardMenuItems = new List<MenuItemViewModel>
            {
                CreateStepBackwardMenuItem(20),
                CreateStepBackwardMenuItem(10),
                CreateStepBackwardMenuItem(5),
                CreateStepBackwardMenuItem(4),
                CreateStepBackwardMenuItem(3),
                CreateStepBackwardMenuItem(2),
                CreateStepBackwardMenuItem(1)
            };

            JumpMenuItems = new List<MenuItemViewModel>
            {
                CreateJumpMenuItem(TimelineJumpOption.Recordings),
                CreateJumpMenuItem(TimelineJumpOption.DurationEvents)
            };
        }

        /// <summary>
        /// Upper limit for the calendar: the timeline end is cut to midnight, moved one day later
        /// and converted to local time. For example, an end at 14:30 gives 00:00 of the following
        /// day before the conversion.
        /// </summary>
        public DateTime? CalenderEndDate
        {
            get
            {
                DateTime tomorrow = TimelineViewModel.EndDate;
                tomorrow = tomorrow.Date;
                tomorrow = tomorrow.AddDays(1);
                return tomorrow.ToLocalTime();
            }
        }

        public IAggregatedStreamController StreamControllers
        {
            get => Get<IAggregatedStreamController>();
            // Besides storing the controller, this hands it to the bookmark and body-worn metadata
            // view models so they act on the same streams.
            set
            {
                Set(value);
                BookmarkControlViewModel.StreamControllers = value;
                BodyWornMetadataControlViewModel.StreamControllers = value;
            }
        }
        public ITimelineViewModel TimelineViewModel
        {
            get => Get<ITimelineViewModel>();
            // Registers the edit-event, export, bookmark and body-worn metadata modules with each
            // new non-null timeline; a null value is stored without registering anything.
            set
            {
                Set(value);
                if (value != null)
                {
                    value.RegisterModule(EditEventTimelineModule);
                }
                if (value != null)
                {
                    value.RegisterModule(ExportTimelineModule);
                }
                if (value != null)
                {
                    value.RegisterModule(BookmarkControlViewModel);
                }
                if (value != null)
                {
                    value.RegisterModule(BodyWornMetadataControlViewModel);
                }
            }
        }

        public IBookmarkControlViewModel BookmarkControlViewModel { get; }
        public IBodyWornMetadataControlViewModel BodyWornMetadataControlViewModel { get; }

        public IExportTimelineModule ExportTimelineModule { get; }
        public IEditEventTimelineModule EditEventTimelineModule { get; }

        public ITimelineFilterControlViewModel TimelineFilterControlViewModel { get; }

        public ICommand PlayPauseCommand { get; }
        public ICommand GoToEventCommand { get; }
        public ICommand StepCommand { get; }
        public ICommand CloseCommand
        {
            get => Get<ICommand>();
            set => Set(value);
        }
        
        public IEnumerable<MenuItemViewModel> StepForwardMenuItems { get; }
        public IEnumerable<MenuItemViewModel> StepBackwardMenuItems { get; }
        public IEnumerable<MenuItemViewModel> JumpMenuItems { get; }
        
        /// <summary>
        /// True while this view model has a jump pending or either child view model reports one.
        /// </summary>
        public bool IsJumping => numberOfJumpsOngoing > 0 || BookmarkControlViewModel.IsJumping ||
                                 BodyWornMetadataControlViewModel.IsJumping;
        
        public bool IsActive { get; set; }
        /// <summary>
        /// Shows the play icon when there are no streams or the stream is paused, and the pause
        /// icon otherwise. RefreshCommands raises the change notification for this property and the
        /// tooltip.
        /// </summary>
        public string PlayButtonIconKey => StreamControllers.IsEmpty || StreamControllers.IsStreamPaused
            ? IconKeys.Play2IconTemplate
            : IconKeys.PauseIconTemplate;

        public string PlayButtonToolTip => StreamControllers.IsEmpty || StreamControllers.IsStreamPaused
            ? Resources.PlaybackControlViewModel_PlayButtonToolTip_Play
            : Resources.PlaybackControlViewModel_PlayButtonToolTip_Pause;


        public bool IsCalenderShowing
        {
            get => Get<bool>();
            set
            {
                Set(value);
                if (!value)
                {
                    // When closing the calender, always show the currently selected date
                    DisplayDate = SelectedDate;
                }
            }
        }
        /// <summary>
        /// While the calendar is open, the SelectedDate setter leaves this value alone so the month
        /// being browsed is not reset; it is resynced when the calendar closes.
        /// </summary>
        public DateTime? DisplayDate
        {
            get => Get<DateTime?>();
            set => Set(value);
        }

        public DateTime? SelectedDate
        {
            get => Get<DateTime?>();
            set
            {
                // Receives a local time from the calendar, seeks to it and then stores it.
                if (value != null)
                {
                    DateTime localTime = value.Value;
                    DateTime utcTime = localTime.ToUniversalTime();
                    // A date past the timeline end is clamped to EndDate and the pages are
                    // refreshed, so choosing a future time seeks to the latest known point.
                    if (utcTime > TimelineViewModel.EndDate)
                    {
                        utcTime = TimelineViewModel.EndDate;
                        localTime = utcTime.ToLocalTime();
                        TimelineViewModel.RefreshTimelinePages();
                    }

                    // The seek runs before the stored value changes, so the new date is set only
                    // after the streams and timeline have been moved.
                    GoToPositionInternal(utcTime);
                    Set(localTime);
                    if (!IsCalenderShowing)
                    {
                        DisplayDate = localTime;
                    }
                }
                else
                {
                    // Clearing the date only empties the stored value; no seek happens.
                    Set<DateTime?>(null);
                    if (!IsCalenderShowing)
                    {
                        DisplayDate = null;
                    }
                }
            }
        }

        public int StepForwardTime
        {
            get => Get<int>();
            set
            {
                Set(value);

                // The tooltip uses singular text for 1; otherwise it uses the multi-frame text
                // formatted with the count.
                StepForwardTimeToolTip = value == 1
                    ? Resources.PlaybackControlViewModel_StepForwardTimeToolTip_One
                    : Resources.PlaybackControlViewModel_StepForwardTimeToolTip_Multi.FormatUI(value);
            }
        }
        public int StepBackwardTime
        {
            get => Get<int>();
            set
            {
                Set(value);

                // Backward values are negative, so -1 picks the singular text and other values are
                // negated for display; for example, -5 shows 5.
                StepBackwardTimeToolTip = value == -1
                    ? Resources.PlaybackControlViewModel_StepBackwardTimeToolTip_One
                    : Resources.PlaybackControlViewModel_StepBackwardTimeToolTip_Multi.FormatUI(-value);
            }
        }

        public HashSet<TimelineJumpOption> ChosenTimelineJumpOptions
        {
            get => Get<HashSet<TimelineJumpOption>>();
            set => Set(value);
        }

        public string StepForwardTimeToolTip
        {
            get => Get<string>();
            set => Set(value);
        }
        public string StepBackwardTimeToolTip
        {
            get => Get<string>();
            set => Set(value);
        }

        public double PlaybackRate
        {
            get => Get<double>();
            set
            {
                // Changes smaller than 0.01 are ignored, so setting the current rate again raises
                // no change notification.
                if (Math.Abs(value - PlaybackRate) < 0.01)
                    return;

                Set(value);
            }
        }

        public override void OnLoaded()
        {
            base.OnLoaded();

            // TimelineViewModel and StreamControllers are both dereferenced here and below, so
            // both must be assigned before the view loads.
            TimelineFilterControlViewModel.SetModuleFilterTypes(TimelineViewModel.GetModuleFilters());

            if (!SelectedDate.HasValue)
            {
                // With no date chosen yet, the calendar shows ten minutes before now. Setting it
                // by name stores the value without running the SelectedDate setter, so no seek is
                // made.
                Set(DateTime.Now.AddMinutes(-10), nameof(SelectedDate));
            }

            // Stream state changes, stream property changes and timeline page updates all go to
            // RefreshCommands. OnUnloaded removes exactly these handlers.
            StreamControllers.StateChanged += RefreshCommands;
            StreamControllers.PropertyChanged += RefreshCommands;
            TimelineViewModel.PropertyChanged += OnPropertyChanged;
            timelinePageEventService.PageUpdated += RefreshCommands;
            playbackHotkeyHelper.Initialize();
        }
        public override void OnUnloaded()
        {
            base.OnUnloaded();

            StreamControllers.StateChanged -= RefreshCommands;
            StreamControllers.PropertyChanged -= RefreshCommands;
            TimelineViewModel.PropertyChanged -= OnPropertyChanged;
            timelinePageEventService.PageUpdated -= RefreshCommands;
            playbackHotkeyHelper.Uninitialize();
        }

        public void Step(int steps)
        {
            // Does nothing unless there are streams and the graph is paused.
            if (StreamControllers.IsEmpty || StreamControllers.GraphState != FilterGraphState.Paused)
                return;

            StreamControllers.Step(steps);
        }

        /// <summary>
        /// Seeks to a UTC position, refreshing the pages first when the position is at or past the
        /// timeline end. Unlike the SelectedDate setter, it stores the date by name, with no
        /// clamping and no DisplayDate update.
        /// </summary>
        public void GoToPosition(DateTime position)
        {
            if (position >= TimelineViewModel.EndDate)
            {
                TimelineViewModel.RefreshTimelinePages();
            }

            DateTime localTime = position.ToLocalTime();
            Set(localTime, nameof(SelectedDate));
            GoToPositionInternal(position);
        }

        private static void RefreshMenuItems(IEnumerable<MenuItemViewModel> items)
        {
            foreach (MenuItemViewModel item in items)
            {
                item.RefreshIsChecked();
            }
        }

        private void UpdateSpeedRate()
        {
            // Rates above 8 are offered only with at most one camera, or with no timeline yet. The
            // early return stops the inserts from running twice.
            if (TimelineViewModel?.Cameras == null ||
                TimelineViewModel.Cameras.Count() <= 1)
            {
                if (PlaybackRates.Any(r => r > 8))
                {
                    return;
                }

                PlaybackRates.Insert(0, 16);
                PlaybackRates.Insert(0, 32);
                PlaybackRates.Insert(0, 64);
            }
            else
            {
                // The matching rates are copied with ToList first, so the loop does not enumerate
                // the collection it is removing from.
                foreach (double rate in PlaybackRates.Where(r => r > 8).ToList())
                {
                    PlaybackRates.Remove(rate);
                }
            }

            // After removal, a selected rate above the new top falls back to it; for example, 32
            // becomes 8.
            if (PlaybackRate > PlaybackRates.First())
            {
                PlaybackRate = PlaybackRates.First();
            }
        }

        private MenuItemViewModel CreateStepForwardMenuItem(int step)
        {
            return new MenuItemViewModel(
                step == 1 ? Resources.PlaybackControlViewModel_Step_OneFrame : Resources.PlaybackControlViewModel_Step_MultipleFrames.FormatUI(step),
                string.Format("{0} {1}", UserInteractionTelemetryResources.StepForwardBy, step),
                o =>
                {
                    // Sets the step size, then re-evaluates every item's check mark so only the
                    // matching item appears checked.
                    StepForwardTime = step;
                    RefreshMenuItems(StepForwardMenuItems);
                }) { IsCheckedFunc = () => StepForwardTime == step };
        }

        private MenuItemViewModel CreateStepBackwardMenuItem(int step)
        {
            return new MenuItemViewModel(
                step == 1 ? Resources.PlaybackControlViewModel_Step_OneFrame : Resources.PlaybackControlViewModel_Step_MultipleFrames.FormatUI(step),
                string.Format("{0} {1}", UserInteractionTelemetryResources.StepBackwardBy, step),
                o =>
                {
                    // Backward sizes are stored negated, so choosing 5 sets StepBackwardTime to
                    // -5, and the check mark compares against -step.
                    StepBackwardTime = -step;
                    RefreshMenuItems(StepBackwardMenuItems);
                }) { IsCheckedFunc = () => StepBackwardTime == -step };
        }

        private MenuItemViewModel CreateJumpMenuItem(TimelineJumpOption option)
        {
            // An option the switch does not cover gets an empty label.
            string optionText = string.Empty;
            switch (option)
            {
                case TimelineJumpOption.Recordings:
                    optionText = Resources.PlaybackControlView_JumpBetweenRecordings;
                    break;
                case TimelineJumpOption.DurationEvents:
                    optionText = Resources.PlaybackControlView_JumpBetweenDurationEvents;
                    break;
            }

            return new MenuItemViewModel(optionText, string.Empty, o =>
            {
                // The set can become empty, and CanGoToEvent then disables both jump directions.
                if (!ChosenTimelineJumpOptions.Remove(option)) // If item exists remove it
                {
                    ChosenTimelineJumpOptions.Add(option); // Otherwise add it
                }

                RefreshMenuItems(JumpMenuItems);
            }) { IsCheckedFunc = () => ChosenTimelineJumpOptions.Contains(option) };
        }

        /// <summary>
        /// Allowed only when at least one jump kind is chosen, the timeline has a target in the
        /// requested direction, and the stream graph is playing, paused or cleared.
        /// </summary>
        private bool CanGoToEvent(bool backward)
        {
            if (!ChosenTimelineJumpOptions.Any())
                return false;
            
            if (backward && !CanGoToPrevious())
                return false;
            
            if (!backward && !CanGoToNext())
                return false;

            FilterGraphState state = StreamControllers.GraphState;
            return state == FilterGraphState.Playing || state == FilterGraphState.Paused ||
                   state == FilterGraphState.Cleared;
        }

        private bool CanGoToPrevious()
        {
            // When both options are chosen, the combined query is used. Otherwise a set without
            // DurationEvents uses the recording query and a set with only DurationEvents uses the
            // duration-event query. The empty set is excluded earlier by CanGoToEvent.
            if (ChosenTimelineJumpOptions.Contains(TimelineJumpOption.Recordings) && ChosenTimelineJumpOptions.Contains(TimelineJumpOption.DurationEvents))
            {
                return TimelineViewModel.CanGoToStartOfPreviousEventOrRecording();
            }
            if (!ChosenTimelineJumpOptions.Contains(TimelineJumpOption.DurationEvents))
            {
                return TimelineViewModel.CanGoToStartOfPreviousRecording();
            }
            return TimelineViewModel.CanGoToStartOfPreviousDurationEvent();
        }
        private bool CanGoToNext()
        {
            // Same choice as CanGoToPrevious, for the forward direction.
            if (ChosenTimelineJumpOptions.Contains(TimelineJumpOption.Recordings) && ChosenTimelineJumpOptions.Contains(TimelineJumpOption.DurationEvents))
            {
                return TimelineViewModel.CanGoToStartOfNextEventOrRecording();
            }
            if (!ChosenTimelineJumpOptions.Contains(TimelineJumpOption.DurationEvents))
            {
                return TimelineViewModel.CanGoToStartOfNextRecording();
            }
            return TimelineViewModel.CanGoToStartOfNextDurationEvent();
        }

        private void GoToEvent(bool backward)
        {
            HandleJump(() =>
            {
                if (backward)
                {
                    if (ChosenTimelineJumpOptions.Contains(TimelineJumpOption.Recordings) && ChosenTimelineJumpOptions.Contains(TimelineJumpOption.DurationEvents))
                    {
                        TimelineViewModel.GoToStartOfPreviousEventOrRecording();
                    }
                    else if(ChosenTimelineJumpOptions.Contains(TimelineJumpOption.Recordings))
                    {
                        TimelineViewModel.GoToStartOfPreviousRecording();
                    }
                    else if(ChosenTimelineJumpOptions.Contains(TimelineJumpOption.DurationEvents))
                    {
                        TimelineViewModel.GoToStartOfPreviousDurationEvent();
                    }
                }
                else
                {
                    if (ChosenTimelineJumpOptions.Contains(TimelineJumpOption.Recordings) && ChosenTimelineJumpOptions.Contains(TimelineJumpOption.DurationEvents))
                    {
                        TimelineViewModel.GoToStartOfNextEventOrRecording();
                    }
                    else if(ChosenTimelineJumpOptions.Contains(TimelineJumpOption.Recordings))
                    {
                        TimelineViewModel.GoToStartOfNextRecording();
                    }
                    else if(ChosenTimelineJumpOptions.Contains(TimelineJumpOption.DurationEvents))
                    {
                        TimelineViewModel.GoToStartOfNextDurationEvent();
                    }
                }

                // The jump moves the timeline first, then the streams are sent to the timeline's
                // new position.
                StreamControllers.UtcPosition = TimelineViewModel.Position;
            });
        }

        private void GoToPositionInternal(DateTime pos)
        {
            // Moves the streams and then the timeline to the same UTC time, inside HandleJump so
            // playback is paused during the seek.
            HandleJump(() =>
            {
                Log.Info("Go to position {0}", pos);
                StreamControllers.UtcPosition = pos;
                TimelineViewModel.Position = pos;
            });
        }

        private void HandleJump(Action jumpAction)
        {
            try
            {
                // Pauses only for the first of overlapping jumps, and only when
                // StreamControllers.IsPaused is false.
                if (numberOfJumpsOngoing <= 0 && !StreamControllers.IsPaused)
                {
                    StreamControllers.Pause(false);
                }
            
                Interlocked.Increment(ref numberOfJumpsOngoing);
            
                jumpAction();
            }
            finally
            {
                // The decrement is queued in finally, so a throwing jump action still releases its
                // count. It runs at ContextIdle priority, after pending UI work, and resumes play
                // once the count reaches zero and IsPaused is false.
                dispatcherService.BeginDispatchOnUIThread(() =>
                    {
                        Interlocked.Decrement(ref numberOfJumpsOngoing);

                        if (numberOfJumpsOngoing <= 0 && !StreamControllers.IsPaused)
                        {
                            StreamControllers.Play(false, false);
                        }
                    },
                    DispatcherPriority.ContextIdle);
            }
        }

        private void TogglePlayPause()
        {
            // If no recording covers the current position, playback first jumps to the next
            // recording. When there is none, it refreshes the timeline pages and returns without
            // changing the play state.
            if (!TimelineViewModel.CurrentRecordings.Values.Flatten().Any())
            {
                // if no recording at this position, jump to next recording
                Log.Info("No recording, jump to next");
                if (!TimelineViewModel.GoToStartOfNextRecording())
                {
                    Log.Info("No recordings at all, refresh live page");
                    TimelineViewModel.RefreshTimelinePages();
                    return;
                }
            }

            if (StreamControllers.GraphState == FilterGraphState.Playing)
            {
                Log.Info("Pause: {0} streams", StreamControllers.Count);
                StreamControllers.Pause(true);
            }
            else
            {
                Log.Info("Play: {0} streams", StreamControllers.Count);
                // Before playing, the streams are re-synced to the timeline cursor so play starts
                // where the timeline shows.
                StreamControllers.UtcPosition = TimelineViewModel.Position;
                StreamControllers.Play(true, true);
            }
        }
        private void RefreshCommands(object sender, EventArgs e)
        {
            // Queues the notifications on the UI thread, whatever thread raised the event.
            // InvalidateRequerySuggested makes WPF re-check every command's CanExecute.
            dispatcherService.BeginDispatchOnUIThread(() =>
            {
                OnPropertyChanged(new PropertyChangedEventArgs("PlayButtonIconKey"));
                OnPropertyChanged(new PropertyChangedEventArgs("PlayButtonToolTip"));
                CommandManager.InvalidateRequerySuggested();
            });
        }

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "Position":
                    // Keeps SelectedDate in step with the timeline cursor, but only when a date
                    // already exists and the values differ. The named Set skips the setter, so
                    // this does not seek again.
                    if (SelectedDate != null)
                    {
                        if (TimelineViewModel.Position.ToLocalTime() != SelectedDate)
                        {
                            Set(TimelineViewModel.Position.ToLocalTime(), nameof(SelectedDate));
                        }
                    }
                    break;
                case "Cameras":
                    // A camera change can add or remove the rates above 8.
                    UpdateSpeedRate();
                    break;
                case nameof(ITimelineViewModel.EndDate):
                    // The calendar's upper limit is derived from EndDate, so its notification is
                    // raised as well.
                    OnPropertyChanged(new PropertyChangedEventArgs(nameof(CalenderEndDate)));
                    break;
            }
        }
    }
}
