/*
 * Keeps the playback timeline's selected index and the view page's selected view frame in step,
 * and passes a smart search flag down to the playback frames. Assigning ViewPageViewModel moves
 * the frame-changed subscription to the new page, then copies the page's frame index into the
 * timeline and applies the flag. The timeline's index-changed event is subscribed only between
 * OnLoaded and OnUnloaded, so timeline moves made while unloaded do not reach the frame.
 * ToggleSmartSearch flips the flag and reapplies it.
 */
namespace Client.Recording.WorkspaceRecordings.Playback
{
    using System;
    using System.Windows;
    using System.Windows.Input;
    using Telvonex.Core.DependencyInjection;
    using Telvonex.UI.Mvvm;
    using LiveView.Views.UI;

    [SingleInstance]
    public class PlaybackControlViewModel : ViewModelBase, IPlaybackControlViewModel
    {
        #region Constants

        private const double DefaultTimelineMinHeight = 85;

        #endregion

        #region Fields

        private readonly Timeline.ITimelineControlViewModel timelineControlViewModel;

        #endregion

        public PlaybackControlViewModel(
            Timeline.ITimelineControlViewModel timelineControlViewModel
        ) {
            this.timelineControlViewModel = timelineControlViewModel;

            NextTrackCommand = new RelayCommand(() => {});
            PreviousTrackCommand = new RelayCommand(() => {});

            // Positive infinity leaves the controller areas' height unbounded until a caller sets
            // a limit.
            this.ControllerAreasMaxHeight = double.PositiveInfinity;
            this.TimelineMinHeight = DefaultTimelineMinHeight;
        }
        #region Properties

        public Timeline.ITimelineControlViewModel TimelineControlViewModel
        {
            get { return this.timelineControlViewModel; }
        }

        public IViewPageViewModel ViewPageViewModel
        {
            get
            {
                return Property(() => this.ViewPageViewModel);
            }

            set
            {
                // Unsubscribing from the old page first means a replaced page no longer calls
                // UpdateTimelineSelection here; assigning the same page again removes and re-adds
                // the handler, leaving one.
                if (this.ViewPageViewModel != null)
                {
                    this.ViewPageViewModel.SelectedViewFrameChanged -= this.ViewPageSelectedViewFrameChanged;
                }

                if (value != null)
                {
                    value.SelectedViewFrameChanged += this.ViewPageSelectedViewFrameChanged;
                }

                // Stored before the two updates because both read ViewPageViewModel; a null page
                // makes both return without changing anything.
                Property(() => this.ViewPageViewModel, value);
                // The page wins on assignment: a frame index of 2 with the timeline at 0 moves the
                // timeline to 2, and a following SelectedIndexChanged finds the indexes equal and
                // stops.
                this.UpdateTimelineSelection();
                this.UpdateSmartSearch();
            }
        }

        public bool IsSmartSearchEnabled
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public double ControllerAreasMaxHeight
        {
            get { return Get<double>(); }
            set { Set(value); }
        }

        public double TimelineMinHeight
        {
            get { return Get<double>(); }
            set { Set(value); }
        }
        /// <summary>
        /// Plain auto-properties, so unlike the Get/Set-backed properties above, their setters do
        /// not pass through the base-class setter.
        /// </summary>
        public Visibility CheckingAccessVisibility { get; set; }

        public Visibility AccessDeniedVisibility { get; set; }

        public ICommand NextTrackCommand { get; set; }

        public ICommand PreviousTrackCommand { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Setting IsSmartSearchEnabled directly only stores the flag; the frames see it after this
        /// call or the next page assignment.
        /// </summary>
        public void ToggleSmartSearch()
        {
            this.IsSmartSearchEnabled = !this.IsSmartSearchEnabled;
            this.UpdateSmartSearch();
        }

        public override void OnLoaded()
        {
            // Paired with the removal in OnUnloaded so that a load and unload cycle leaves no
            // extra handler behind.
            this.timelineControlViewModel.SelectedIndexChanged += this.TimelineSelectedIndexChanged;
            base.OnLoaded();
        }

        public override void OnUnloaded()
        {
            this.timelineControlViewModel.SelectedIndexChanged -= this.TimelineSelectedIndexChanged;
            base.OnUnloaded();
        }

        void TimelineSelectedIndexChanged(object sender, EventArgs e)
        {
            this.UpdateViewFrameSelection();
        }

        void ViewPageSelectedViewFrameChanged(object sender, EventArgs e)
        {
            this.UpdateTimelineSelection();
        }

        void UpdateViewFrameSelection()
        {
            var viewFrameViewModel = this.ViewPageViewModel != null ? this.ViewPageViewModel.ViewFrameViewModel : null;
            // Writing only when the indexes differ stops the two selection events from bouncing
            // between timeline and tile. Like UpdateTimelineSelection, a timeline change before a
            // page is set is ignored.
            if (viewFrameViewModel != null && viewFrameViewModel.SelectedViewFrameIndex != this.timelineControlViewModel.SelectedIndex)
            {
                viewFrameViewModel.SelectedViewFrameIndex = this.timelineControlViewModel.SelectedIndex;
            }
        }

        void UpdateTimelineSelection()
        {
            var viewFrameViewModel = this.ViewPageViewModel != null ? this.ViewPageViewModel.ViewFrameViewModel : null;
            // Mirrors UpdateViewFrameSelection in the other direction; with no page or no frame,
            // the timeline keeps its current index.
            if (viewFrameViewModel != null && this.timelineControlViewModel.SelectedIndex != viewFrameViewModel.SelectedViewFrameIndex)
            {
                this.timelineControlViewModel.SelectedIndex = viewFrameViewModel.SelectedViewFrameIndex;
            }
        }

        void UpdateSmartSearch()
        {
            var viewFrameViewModel = this.ViewPageViewModel != null ? this.ViewPageViewModel.ViewFrameViewModel : null;
            if (viewFrameViewModel == null)
            {
                return;
            }

            // A frame that is itself a playback frame gets the flag directly; any other frame is
            // treated as a container of playback frames.
            var playbackViewFrameViewModel = viewFrameViewModel as IPlaybackViewFrameViewModel;
            if (playbackViewFrameViewModel != null)
            {
                playbackViewFrameViewModel.IsSmartSearchEnabled = this.IsSmartSearchEnabled;
            }
            else
            {
                // foreach casts every child to IPlaybackViewFrameViewModel, so a child of any
                // other type throws InvalidCastException.
                foreach (IPlaybackViewFrameViewModel model in viewFrameViewModel.Children)
                {
                    model.IsSmartSearchEnabled = this.IsSmartSearchEnabled;
                }
            }
        }
    }
    #endregion
}
