/*
 * Shows recorded video from a recording search on a WPF page and drives one shared PlaybackClockDO
 * that all visible playback frames and the timeline follow. When the search service reports
 * results, the handler moves to the UI thread and builds one CameraRecordingsDO per camera, adding
 * empty entries for searched cameras without recordings. It then calls Init, which trims the list,
 * rebuilds the clock and navigates the PlaybackFrame to a new ViewPage with a single or grid
 * layout whose frames all hold that clock. Clock events move the timeline marker and refresh
 * command states, and transport commands (play/pause, step, skip, track) act on the clock.
 * resumePlayback and LastPlaybackPosition carry the playing state and position across page
 * navigation and Loaded/Unloaded, so playback can continue where it stopped.
 */
namespace Client.Recording.WorkspaceRecordings.Playback
{
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.Linq;
	using System.Threading;
	using System.Threading.Tasks;
	using System.Timers;
	using System.Windows;
	using System.Windows.Input;
	using System.Windows.Markup;

	using Telvonex.ClientCommunication.Prism;
	using Telvonex.ClientCommunication.Servers;
	using Telvonex.Core;
	using Telvonex.Core.Contracts;
	using Telvonex.Core.Logging;
	using Telvonex.Core.Threading;
	using Telvonex.UI.Mvvm;

	using Client.Application.ViewNavigation;
	using Client.Application.Workspace;
	using Client.Common;
	using Client.Common.Cache;
	using Client.Common.Cameras;
	using Client.Common.Cameras.Data;
	using Client.Common.Cameras.Process;
	using Client.Common.UI.UIHelpers;
	using Client.Configuration.Cameras.ScheduledExport.Data;
	using Client.Configuration.Server.UserPermission;
	using Client.LiveView.Views.Data;
	using Client.LiveView.Views.UI;
	using Client.Properties;
	using Client.Recording.Settings;
	using Client.Recording.WorkspaceRecordings.Playback.Private;
	using Client.Recording.WorkspaceRecordings.Playback.Process;
	using Client.Recording.WorkspaceRecordings.Private;
	using Client.Recording.WorkspaceRecordings.Searcher;
	using Client.Recording.WorkspaceRecordings.Timeline;

	using WindowsClientApi.Video.Cameras;

	using Timer = System.Timers.Timer;
	using CameraRecordingsDO = Client.Configuration.Cameras.ScheduledExport.Data.CameraRecordingsDO;
	using DateTimeIntervalDO = Client.Configuration.Cameras.ScheduledExport.Data.DateTimeIntervalDO;
	using static Client.Configuration.Cameras.ScheduledExport.Data.CameraRecordingsDOCollectionExtensions;

	/// <summary>
	/// Interaction logic for PlaybackControl.xaml
	/// </summary>
	public partial class PlaybackControl : IDisposable, IViewPageContainer, IRecordingsContainer
	{
		public static readonly DependencyProperty CurrentViewPageProperty = DependencyProperty.Register("CurrentViewPage", typeof(ViewPage), typeof(PlaybackControl));
		/// <summary>
		/// The slider value is not a speed but an offset exponent; each change runs
		/// OnSpeedRatioSliderValueChanged, which subtracts DefaultSpeedRatio and passes the result
		/// to SetSpeedRatio.
		/// </summary>
		public static readonly DependencyProperty SpeedRatioSliderValueProperty = DependencyProperty.Register("SpeedRatioSliderValue", typeof(double), typeof(PlaybackControl), new PropertyMetadata(OnSpeedRatioSliderValueChanged));
		public static readonly DependencyProperty NoRecordingTextVisibilityProperty = DependencyProperty.Register("NoRecordingTextVisibility", typeof(Visibility), typeof(PlaybackControl));
		public static readonly DependencyProperty SpeedRatioLabelProperty = DependencyProperty.Register("SpeedRatioLabel", typeof(string), typeof(PlaybackControl));
		public static readonly DependencyProperty IsPlayingBackProperty = DependencyProperty.Register("IsPlayingBack", typeof(bool), typeof(PlaybackControl));

		/// <summary>
		/// Slider midpoint: SpeedRatio is slider minus 6, and that difference is used as a power of
		/// two, so slider 8 gives 4x, slider 6 gives 1x and slider 4 gives quarter speed.
		/// </summary>
		private const double DefaultSpeedRatio = 6; // resolves to speedRatio 1
		private readonly ILog log = Log.Create();

		private readonly IServerInformationService serverInformationService;
		private readonly ICacheService cacheService;
		private readonly IRecordingSearchService recordingSearchService;
		private readonly ICameraListService cameraListService;
		private readonly IPlaybackVolumeService playbackVolumeService;
		private readonly IViewNavigationService viewNavigationService;
		private readonly IRecordingUserSettings recordingUserSettings;
		private readonly IViewService viewService;

		/// <summary>
		/// Taken from the first recording by SetServerIdFromRecordings and used by
		/// CanAccessRecordedVideo; it keeps its previous value when a new result set has no
		/// recordings.
		/// </summary>
		private ServerId serverId;

		/// <summary>
		/// After Init this holds at most MaxPlaybackVideoStreams entries, and the same list
		/// instance is handed to the clock in AddClock.
		/// </summary>
		private IList<CameraRecordingsDO> cameraRecordings;
		/// <summary>
		/// Replaced on every Init; each PlaybackViewFrame keeps the clock that existed when
		/// CreatePlaybackViewFrame built it, which is why Init rebuilds the clock before
		/// navigating.
		/// </summary>
		private PlaybackClockDO clock;

		/// <summary>
		/// False while a single-frame step is in progress, so repeated step commands are ignored
		/// until StepCompleted, the background step task or VerifyStepExecuted sets it back to
		/// true.
		/// </summary>
		private bool steppingAllowed = true;
		/// <summary>
		/// Cleared when a step starts and set again on completion; VerifyStepExecuted uses it to
		/// tell whether the clock ever answered the step.
		/// </summary>
		private bool steppingExecuted = true;
		/// <summary>
		/// True while the user drags the timeline marker, so HandleClockTick stops moving the
		/// marker under the mouse.
		/// </summary>
		private bool markerChanging;
		/// <summary>
		/// Records that playback should continue after the next navigation, load or timeline jump;
		/// HandlePlaybackFrameNavigated and HandlePlaybackControlLoaded read it.
		/// </summary>
		private bool resumePlayback;

		/// <summary>
		/// Repeating timer for ContinuousSkip; null whenever no continuous skip is active.
		/// </summary>
		private Timer timerContinuousSkip;
		/// <summary>
		/// Seconds each timer tick skips; the sign gives the direction and is checked against the
		/// step-availability rules in HandleTimerContinuousSkipElapsed.
		/// </summary>
		private double continuousSkipSeconds;
		/// <summary>
		/// One-second fallback that re-enables stepping if the clock never raises StepCompleted
		/// after a forward Step call.
		/// </summary>
		private Timer verifySteppingTimer;

		/// <summary>
		/// Loaded can fire again after each Unloaded, so search subscriptions and track commands
		/// are set up only on the first load.
		/// </summary>
		private bool hasBeenLoadedBefore;
		/// <summary>
		/// Set while the step-previous button is held during playback; step handlers then treat the
		/// clock as playing and skip instead of frame stepping, and the mouse-up handler restarts
		/// playback.
		/// </summary>
		private bool wasPlaying;
		/// <summary>
		/// Set by Init so the first navigation after a new search removes older pages from the
		/// frame journal.
		/// </summary>
		private bool clearJournalOnNextNavigation;

		public PlaybackControl()
		{
			this.serverInformationService = ServiceLocator.Get<IServerInformationService>();
			this.cacheService = ServiceLocator.Get<ICacheService>();
			this.cameraListService = ServiceLocator.Get<ICameraListService>();
			this.recordingSearchService = ServiceLocator.Get<IRecordingSearchService>();
			this.playbackVolumeService = ServiceLocator.Get<IPlaybackVolumeService>();
			this.viewNavigationService = ServiceLocator.Get<IViewNavigationService>();
			this.recordingUserSettings = ServiceLocator.Get<IRecordingUserSettings>();
			this.viewService = ServiceLocator.Get<IViewService>();

			this.InitializeComponent();

			// A no-op handler means ViewPageNavigated always has a subscriber, so it is never
			// null.
			this.ViewPageNavigated += (sender, args) => { };

			// we must also have these at init for the keybindings to work
			this.clock = new PlaybackClockDO(null, null, new List<CameraRecordingsDO>());
			// Starting with an empty list keeps HasRecordings false and lets the LINQ queries in
			// the command handlers run before any search has finished.
			this.cameraRecordings = new List<CameraRecordingsDO>();
		}

		public event EventHandler<ViewNavigatedEventArgs> ViewPageNavigated;

		public bool CanShowPlayback => true;

		public bool WasPlaybackEventRequested { get; set; }

		public IViewPageViewModel CurrentViewPageViewModel => (IViewPageViewModel)this.CurrentViewPage?.DataContext;

		public ViewPage CurrentViewPage
		{
			get { return (ViewPage)this.GetValue(CurrentViewPageProperty); }
			set { this.SetValue(CurrentViewPageProperty, value); }
		}

		public double SpeedRatioSliderValue
		{
			get { return (double)this.GetValue(SpeedRatioSliderValueProperty); }
			set { this.SetValue(SpeedRatioSliderValueProperty, value); }
		}

		public Visibility NoRecordingTextVisibility
		{
			get { return (Visibility)this.GetValue(NoRecordingTextVisibilityProperty); }
			set { this.SetValue(NoRecordingTextVisibilityProperty, value); }
		}

		public string SpeedRatioLabel
		{
			get { return (string)this.GetValue(SpeedRatioLabelProperty); }
			set { this.SetValue(SpeedRatioLabelProperty, value); }
		}

		public bool IsPlayingBack
		{
			get { return (bool)this.GetValue(IsPlayingBackProperty); }
			set { this.SetValue(IsPlayingBackProperty, value); }
		}

		/// <summary>
		/// Reads null only between RemoveClock and AddClock; the setter rejects null and non-UTC
		/// values.
		/// </summary>
		public DateTime? ClockPosition
		{
			get => this.clock?.Position;
			set
			{
				Parameter.Requires(value.HasValue && value.Value.IsUtc());
				this.clock.SetPosition(value.Value);
			}
		}

		public DateTime? LastPlaybackPosition { get; set; }

		/// <summary>
		/// Setting the marker also stores the time as LastPlaybackPosition, so the next Loaded
		/// moves the clock there if the time lies inside the clock's range.
		/// </summary>
		public DateTime? MarkerDateTime
		{
			get => this.Timeline.MarkerDateTime;
			set
			{
				Parameter.Requires(!value.HasValue || value.Value.IsUtc());
				this.Timeline.MarkerDateTime = value;
				this.LastPlaybackPosition = value;
			}
		}

		public DateTime CurrentPlaybackPosition => this.clock.Position;

		public DateTime? TimelineStartTime => this.clock.StartTime;

		public DateTime? TimelineEndTime => this.clock.EndTime;

		public bool IsPaused => this.clock.IsPaused;

		public bool IsPlaying => this.clock.IsPlaying;

		public bool HasRecordings => this.cameraRecordings != null && this.cameraRecordings.Any();

		/// <summary>
		/// This is the power-of-two exponent, not the multiplier; CalculateSpeedRatio turns it into
		/// the magnitude.
		/// </summary>
		public double SpeedRatio => this.SpeedRatioSliderValue - DefaultSpeedRatio;

		/// <summary>
		/// Casts the DataContext, so it throws unless the control's DataContext implements
		/// IPlaybackControlViewModel.
		/// </summary>
		private bool IsSmartSearchEnabled => ((IPlaybackControlViewModel)this.DataContext).IsSmartSearchEnabled;

		/// <summary>
		/// Requires both a live connection to the current server and the recorded-video permission
		/// from that server's cache.
		/// </summary>
		private bool CanAccessRecordedVideo =>
			this.serverInformationService.IsConnected(this.serverId)
			&& this.cacheService.GetCache<IUserPermissionCache>(this.serverId).Permissions.CanAccessRecordedVideo;

		/// <summary>
		/// A view with no child frames is a single view, whose own frame is read; otherwise each
		/// child is read. Frames that are not playback frames are logged and left out, and with no
		/// current page the list is empty.
		/// </summary>
		public IList<CameraRecordingsDO> GetCurrentPlayingRecordings()
		{
			var recordings = new List<CameraRecordingsDO>();

			if (this.CurrentViewPageViewModel == null)
			{
				return recordings;
			}

			var isSingleFrameView = !this.CurrentViewPageViewModel.ViewFrameViewModel.Children.Any();
			if (isSingleFrameView)
			{
				var singleView = this.CurrentViewPageViewModel.ViewFrameViewModel.ViewFrame as PlaybackViewFrame;
				if (singleView != null)
				{
					recordings.Add(singleView.CameraRecordings);
				}
				else
				{
					this.log.Warn("Could not retrieve the camera recordings");
				}
			}
			else
			{
				foreach (var child in this.CurrentViewPageViewModel.ViewFrameViewModel.Children)
				{
					var playbackViewFrameViewModel = child as PlaybackViewFrameViewModel;
					var gridView = playbackViewFrameViewModel?.ViewFrame as PlaybackViewFrame;
					if (gridView != null)
					{
						recordings.Add(gridView.CameraRecordings);
					}
					else
					{
						this.log.Warn("Could not retrieve the camera recordings");
					}
				}
			}

			return recordings;
		}

		public void Navigate(LayoutItem layoutItem)
		{
			// A new GUID in the query makes every target URI distinct; the view model goes along
			// as extra data and HandlePlaybackFrameNavigated attaches it to the new page.
			var uri = new Uri($"pack://application:,,,/Client;component/LiveView/Views/UI/ViewPage.xaml?{Guid.NewGuid()}");
			this.DeselectCurrentlySelectedViewFrame();
			var viewPageViewModel = new ViewPageViewModel(layoutItem, this);
			this.PlaybackFrame.Navigate(uri, viewPageViewModel);

			// One-shot flag: it is cleared here, so only the first navigation after an external
			// playback request updates the selected layout item.
			if (this.WasPlaybackEventRequested)
			{
				this.WasPlaybackEventRequested = false;
				this.viewNavigationService.UpdateSelectedLayoutItem(layoutItem);
			}
		}

		public void Navigate(IViewFrameViewModel viewFrame)
		{
			this.Navigate(viewFrame.LayoutItem);
		}

		/// <summary>
		/// A grid view takes precedence; otherwise the first single playback control found in the
		/// visual tree is returned, or null if there is none.
		/// </summary>
		public PlaybackViewFrameControl GetSelectedPlayback()
		{
			var gridViewWithPlayback = this.FindVisualChild<GridViewFrameControl>();
			if (gridViewWithPlayback == null)
			{
				return this.FindVisualChild<PlaybackViewFrameControl>();
			}

			return gridViewWithPlayback.PlaybackViewFrameControl;
		}

		public void ExportRecordings()
		{
			this.Timeline.ExportRecordings();
		}

		public bool SetToHotspot(LayoutItem layoutItem)
		{
			// Hotspots are not available on this page, so any call throws.
			throw new NotSupportedException("Setting hotspot in playback page is not supported.");
		}

		public bool HasSameViewFrame(ViewFrame viewFrame)
		{
			return this.CurrentViewPageViewModel.HasSameViewFrame(viewFrame);
		}

		/// <summary>
		/// Picks the first camera whose recordings include the sequence id; when no camera has it,
		/// nothing is selected.
		/// </summary>
		public void SelectCameraByRecordingSequenceId(int recordingSequenceId)
		{
			var gridViewItemsWithRecording = this.cameraRecordings
				.Where(rec => rec.RecordingSequenceIds.Any(id => id == recordingSequenceId))
				.ToList();

			if (gridViewItemsWithRecording.Any())
			{
				int cameraDatabaseId = gridViewItemsWithRecording.First().Camera.Id.Value;
				this.Timeline.SelectCamera(cameraDatabaseId);
			}
		}

		/// <summary>
		/// Returns false and changes nothing when the selection has no recordings. With more
		/// cameras than allowed it only warns, and the layout code later caps the grid at
		/// MaxCameraCount.
		/// </summary>
		public bool StartPlayback(RecordingSelectionContainer selection)
		{
			this.log.Info("Start playback");
			if (selection.HasRecordings)
			{
				if (selection.HasMoreThanMaximumCameras)
				{
					this.log.Info("Only {0}-playback allowed.", RecordingSelectionContainer.MaxCameraCount);
					this.ShowMaxCameraInPlaybackMessage();
				}

				this.NavigateToRecordings(selection.Recordings.Select(recording => recording.Camera.Id));

				// Arrange timeline according to search selection
				var position = selection.IsPositionSet && selection.StartTime != DateTime.MinValue
						? selection.StartTime.ToUniversalTime()
						: selection.StartPositionOfFirstRecording.ToUniversalTime();

				this.MoveTimelineToTime(position.ToUniversalTime(), selection.EndPositionOfLastRecording.ToUniversalTime());

				// Remove previous playback position so that playback starts in the selected time interval.
				this.LastPlaybackPosition = null;
				return true;
			}

			return false;
		}

		/// <summary>
		/// True when every requested id appears among the loaded recordings; an empty request
		/// therefore yields true.
		/// </summary>
		public bool ContainsRecordings(IEnumerable<int> recordingSequenceIds)
		{
			var recordings = this.cameraRecordings.SelectMany(recording => recording.RecordingSequenceIds).ToList();
			var missingRecordingSequenceIds = recordingSequenceIds.Except(recordings);
			return !missingRecordingSequenceIds.Any();
		}

		/// <summary>
		/// Returns false without touching the clock when no playback control is on screen.
		/// </summary>
		public bool TogglePlayPause()
		{
			if (this.GetSelectedPlayback() == null)
			{
				return false;
			}

			this.ExecutePlayPause(null, null);
			return true;
		}

		public void NextTrack()
		{
			if (this.CanExecuteNextTrack())
			{
				this.ExecuteNextTrack();
			}
		}

		public void PreviousTrack()
		{
			if (this.CanExecutePreviousTrack())
			{
				this.ExecutePreviousTrack();
			}
		}

		public void ToggleMute()
		{
			this.playbackVolumeService.TogglePlaybackMute();
		}

		public void StepNext()
		{
			if (this.CanExecuteStepNext())
			{
				this.ExecuteStepNext(null, null);
			}
		}

		public void StepPrevious()
		{
			if (this.CanExecuteStepPrevious())
			{
				this.ExecuteStepPrevious(null, null);
			}
		}

		public void SkipForward()
		{
			this.Skip(5);
		}

		public void SkipBackward()
		{
			this.Skip(-5);
		}

		/// <summary>
		/// Guards DateTime overflow: when adding the seconds would pass DateTime.MaxValue or fall
		/// below MinValue, it jumps to the next or previous track instead, and that call does
		/// nothing if no such track exists.
		/// </summary>
		public void Skip(double seconds)
		{
			if (seconds > (DateTime.MaxValue - this.clock.Position).TotalSeconds)
			{
				this.NextTrack();
				return;
			}

			if (seconds < (DateTime.MinValue - this.clock.Position).TotalSeconds)
			{
				this.PreviousTrack();
				return;
			}

			this.log.Info("Skip number of seconds: {0}", seconds);
			var dt = this.clock.Position.AddSeconds(seconds);
			if (seconds < 0)
			{
				this.log.Info("Jump to {0}, MS: {1}", dt.ToLongTimeString(), dt.Millisecond);
			}

			this.clock.SetPosition(dt);
		}

		/// <summary>
		/// Zero seconds or a non-positive interval stops and disposes the timer. The first nonzero
		/// call creates the timer, skips once immediately and starts it; later calls while it runs
		/// only change the skip amount, not the interval.
		/// </summary>
		public void ContinuousSkip(double seconds, double timeBetweenSkip)
		{
			if (Math.Abs(seconds) < double.Epsilon || timeBetweenSkip <= 0)
			{
				// Stop timer
				if (this.timerContinuousSkip != null)
				{
					this.timerContinuousSkip.Stop();
					this.timerContinuousSkip.Elapsed -= this.HandleTimerContinuousSkipElapsed;
					this.timerContinuousSkip.Dispose();
					this.timerContinuousSkip = null;
				}

				return;
			}

			if (this.timerContinuousSkip == null)
			{
				// Initialize timer
				this.timerContinuousSkip = new Timer
				{
					Interval = timeBetweenSkip
				};
				this.timerContinuousSkip.Elapsed += this.HandleTimerContinuousSkipElapsed;

				// This is the same behavior as RepeatButton and KeyRepeat. One click and then it waits a while.
				this.Skip(seconds);

				// Start timer
				this.timerContinuousSkip.Start();
			}

			this.continuousSkipSeconds = seconds;
		}

		/// <summary>
		/// Maps each id to the recordings already loaded; ids are expected to have values.
		/// </summary>
		public void NavigateToRecordings(IEnumerable<int?> cameraIds)
		{
			var recordings = cameraIds.Select(id => this.GetCameraRecordings(id.Value)).ToList();
			this.NavigateToRecordings(recordings);
		}

		public CameraRecordingsDO GetCameraRecordings(int cameraId)
		{
			// Returns null when no loaded recording set belongs to the camera.
			return this.cameraRecordings.FirstOrDefault(recording => recording.Camera.Id == cameraId);
		}

		/// <summary>
		/// The position must also be UTC, since the ClockPosition setter requires it. Inside the
		/// shown interval only the clock moves; inside the recording interval the view keeps its
		/// width and starts 3 s before the position (shown 10:00–11:00, target 12:30:00 gives
		/// 12:29:57–13:29:57); otherwise it returns false and changes nothing.
		/// </summary>
		public bool MoveTimelineToTime(DateTime position)
		{
			// This method gets a PositionX and DateTime from some source (double click, marker drag)
			Parameter.Requires(position.IsKindSpecified());

			if (this.Timeline.DisplayedTimeInterval.Contains(position))
			{
				this.ClockPosition = position;
				this.resumePlayback = true;
				return true;
			}

			if (this.Timeline.RecordingInterval.Contains(position))
			{
				var newStartTime = position - TimeSpan.FromSeconds(3.0d);
				var durationToShift = this.Timeline.DisplayedTimeInterval.Duration;
				var newEndTime = newStartTime + durationToShift;

				// Move timeline and clock
				this.Timeline.ZoomToTime(newStartTime, newEndTime);
				this.ClockPosition = position;
				this.resumePlayback = true;
				return true;
			}

			return false;
		}

		public void MoveTimelineToTime(DateTime startTime, DateTime endTime)
		{
			Parameter.Requires(startTime.IsKindSpecified());
			Parameter.Requires(endTime.IsKindSpecified());
			Parameter.Requires(startTime > DateTime.MinValue.AddSeconds(3.0d));

			// The view starts 3 s before the start time so the marker is not at the left edge; the
			// precondition keeps that subtraction above DateTime.MinValue.
			this.Timeline.ZoomToTime(startTime - TimeSpan.FromSeconds(3.0d), endTime);
			this.ClockPosition = startTime;
			this.resumePlayback = true;
		}

		public void Play()
		{
			this.clock.Start();
		}

		public void Pause()
		{
			this.clock.Pause();
		}

		public void Dispose()
		{
			// Suppressing finalization follows the standard dispose pattern; the actual cleanup is
			// in Dispose(bool).
			this.Dispose(disposing: true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Saving an image needs a stopped clock and a selected playback frame that currently shows
		/// at least one recording.
		/// </summary>
		internal bool CanExecuteSaveImage()
		{
			if (this.clock != null && this.clock.IsPlaying == false && this.GetSelectedPlaybackViewFrameDO() != null)
			{
				var playback = this.GetSelectedPlaybackViewFrameDO();
				if (playback != null)
				{
					var positions = this.clock.GetCurrentPlaybackPositions(playback);
					return positions.Count > 0;
				}
			}

			return false;
		}

		/// <summary>
		/// Unlike saving an image, a snapshot is allowed while playing, but it also needs
		/// recorded-video permission.
		/// </summary>
		internal bool CanExecuteSnapshot()
		{
			var playback = this.GetSelectedPlaybackViewFrameDO();
			return playback != null
				   && this.clock.GetCurrentPlaybackPositions(playback).Count > 0
				   && this.CanAccessRecordedVideo;
		}

		/// <summary>
		/// True only when the clock lies inside the selected frame's current recording, ends
		/// included; a null clock position makes both comparisons false.
		/// </summary>
		internal bool CanExecuteAddBookmark()
		{
			var playback = this.GetSelectedPlayback();
			var recording = playback?.CurrentRecording;
			return recording != null
				&& recording.StartTime <= this.ClockPosition
				&& recording.EndTime >= this.ClockPosition;
		}

		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				// The clock is paused before disposal, then both timers are stopped and released.
				if (this.clock != null)
				{
					this.clock.Pause();
					this.clock.Dispose();
				}

				this.CleanupTimers();
			}
		}

		private static void OnSpeedRatioSliderValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var player = (PlaybackControl)d;
			// Static callback for the dependency property; the change is forwarded to the instance
			// as the power-of-two exponent.
			player.SetSpeedRatio((double)e.NewValue - DefaultSpeedRatio);
		}

		/// <summary>
		/// Returns 2 to the power of |newValue| rounded up, because the loop runs once for each
		/// started unit: 0 gives 1, 3 gives 8, 1.5 gives 4 and -2 gives 4. The sign is handled by
		/// the callers.
		/// </summary>
		private static double CalculateSpeedRatio(double newValue)
		{
			double result = 1;
			for (var i = 0; i < Math.Abs(newValue); i++)
			{
				result *= 2;
			}

			return result;
		}

		/// <summary>
		/// Both ends are inclusive; a missing time or interval counts as outside.
		/// </summary>
		private static bool IsWithinTimeInterval(DateTime? time, DateTimeIntervalDO dateTimeInterval)
		{
			if (!time.HasValue || dateTimeInterval == null)
			{
				return false;
			}

			if (time.Value >= dateTimeInterval.StartTime && time.Value <= dateTimeInterval.EndTime)
			{
				return true;
			}

			return false;
		}

		private void ShowMaxCameraInPlaybackMessage()
		{
			// Regex.Unescape turns escape sequences such as \n in the resource text into real
			// characters before formatting.
			var text = string.Format(
				CultureInfo.CurrentCulture,
				System.Text.RegularExpressions.Regex.Unescape(Properties.Resources.Playback_OnlyNPlayback),
				RecordingSelectionContainer.MaxCameraCount);
			this.viewService.ShowMessageBox(Application.Current.MainWindow, text, Properties.Resources.RecordingSearchTitle, MessageBoxButton.OK, MessageBoxImage.Asterisk);
		}

		/// <summary>
		/// Order matters: the list is set before AddClock hands it to the new clock, the timeline
		/// is initialised before AddClock reads its RecordingInterval, and the old position is read
		/// before RemoveClock nulls the clock. The timeline gets the full list, while the clock and
		/// layout get the trimmed one.
		/// </summary>
		private void Init(IList<CameraRecordingsDO> recordings, DateTimeIntervalDO newDateTimeInterval = null, DateTimeIntervalDO newDisplayInterval = null, DateTime? newClockPosition = null)
		{
			this.cameraRecordings = recordings.Take(this.recordingUserSettings.MaxPlaybackVideoStreams).ToList();
			this.SetServerIdFromRecordings();
			// Resetting the slider fires the change callback, which updates the label and, if the
			// old clock is playing, its speed.
			this.SpeedRatioSliderValue = DefaultSpeedRatio;
			this.NoRecordingTextVisibility = this.HasRecordings ? Visibility.Collapsed : Visibility.Visible;
			this.LastPlaybackPosition = null;

			this.Timeline.InitControlMode(recordings, newDateTimeInterval, newDisplayInterval);

			// Without a requested position the old clock's position is kept; AddClock applies it
			// only if it lies inside the new recording interval.
			var clockPosition = newClockPosition ?? this.ClockPosition;
			this.RemoveClock();
			this.AddClock(this.Timeline.RecordingInterval, clockPosition);
			this.clearJournalOnNextNavigation = true;
			this.NavigateToRecordings();
		}

		/// <summary>
		/// A null interval creates a clock without start or end. A position outside the interval is
		/// dropped, so the new clock keeps its own start position.
		/// </summary>
		private void AddClock(DateTimeIntervalDO recordingInterval, DateTime? clockPosition)
		{
			// The clock should keep the same time over playback commands since iframe can be replaced with other iframe.
			if (recordingInterval == null)
			{
				this.clock = new PlaybackClockDO(null, null, this.cameraRecordings);
			}
			else
			{
				this.clock = new PlaybackClockDO(recordingInterval.StartTime, recordingInterval.EndTime, this.cameraRecordings);
			}

			// Needs to be in a valid range, otherwise it creates trouble when opening a completely new search
			if (clockPosition.HasValue && IsWithinTimeInterval(clockPosition, recordingInterval))
			{
				this.clock.SetPosition(clockPosition.Value);
			}

			// RemoveClock unsubscribes StateChanged, Tick and StepCompleted before disposing the
			// clock; Buffering goes to a static handler.
			this.clock.StateChanged += this.HandleClockStateChanged;
			this.clock.Buffering += HandleClockBuffering;
			this.clock.Tick += this.HandleClockTick;
			this.clock.StepCompleted += this.HandleClockStepCompleted;
		}

		private void OnSearchFinished(object sender, SearchFinishedEventArgs e)
		{
			// The search service may raise this off the UI thread; the async handler is started
			// without awaiting and FailOnFaulted takes care of exceptions.
			this.OnSearchFinishedAsync(sender, e).FailOnFaulted();
		}

		private void OnAfterSearchFinished(object sender, AfterSearchFinishedEventArgs e)
		{
			// Shows a warning dialog once the search count reaches the service's limit.
			if (e.SearchCount >= e.MaxSearchLimit)
			{
				string message = string.Format(CultureInfo.CurrentCulture, Properties.Resources.RecordingSearch_SearchLimitExceeded_Message, e.MaxSearchLimit);
				string caption = Properties.Resources.RecordingSearch_SearchLimitExceeded_Caption;
				this.viewService.ShowMessageBox(Window.GetWindow(this), message, caption, MessageBoxButton.OK, MessageBoxImage.Exclamation);
			}
		}

		private async Task OnSearchFinishedAsync(object sender, SearchFinishedEventArgs e)
		{
			// When called from another thread, the handler re-posts itself on the dispatcher and
			// returns, so everything below runs on the UI thread.
			if (this.Dispatcher.CheckAccess() == false)
			{
				await this.Dispatcher.BeginInvoke((Action)(() => this.OnSearchFinished(sender, e)));
				return;
			}

			if (e.Recordings.Count >= e.MaxSearchLimit)
			{
				this.log.Warn($"Search limit {e.MaxSearchLimit} exceeded.");
			}

			this.log.Debug("Search found {0} recordings.", e.Recordings.Count);
			var requestedClockPosition = e.RecordingSearchCriteria.RequestedClockPositionUtc;
			var dateTimeInterval = new DateTimeIntervalDO { StartTime = e.RecordingSearchCriteria.StartDateTimeUtc, EndTime = e.RecordingSearchCriteria.EndDateTimeUtc };
			DateTimeIntervalDO displayInterval = null;
			if (e.RecordingSearchCriteria.StartDisplayDateTimeUtc.HasValue && e.RecordingSearchCriteria.EndDisplayDateTimeUtc.HasValue)
			{
				displayInterval = new DateTimeIntervalDO
				{
					StartTime = e.RecordingSearchCriteria.StartDisplayDateTimeUtc.Value,
					EndTime = e.RecordingSearchCriteria.EndDisplayDateTimeUtc.Value,
				};
			}

			// Groups the raw search results into one CameraRecordingsDO per camera.
			var newCameraRecordings = CameraRecordingsDO.GetCameraRecordings(e.Recordings);

			var cameraIds = GetCameraIds(newCameraRecordings);
			var cameras = await this.GetCamerasAsync(cameraIds);
			// Searched cameras that returned no recordings still get an empty entry, so they
			// appear in the layout. A camera that is not found in the camera list by database id
			// and server id is skipped.
			foreach (var cameraId in e.RecordingSearchCriteria.CameraIds)
			{
				if (cameraIds.Contains(cameraId))
				{
					continue;
				}

				var camera = cameras.FirstOrDefault(c => c.Id == cameraId.DatabaseId && c.ServerId == cameraId.ServerId);
				if (camera == null)
				{
					continue;
				}

				var cameraViewModel = new MinimalCameraViewModel(cameraId.DatabaseId, null, cameraId.ServerId, camera.Name);
				var cameraRecording = new CameraRecordingsDO { Camera = cameraViewModel };
				newCameraRecordings.Add(cameraRecording);
			}

			// The final order is set by a comparer built from the camera id list in the search
			// criteria.
			var comparer = new CameraRecordingsComparer(e.RecordingSearchCriteria.CameraIds.ToList());
			List<CameraRecordingsDO> recordings = newCameraRecordings.OrderBy(recording => recording, comparer).ToList();

			this.Init(recordings, dateTimeInterval, displayInterval, requestedClockPosition);
		}

		private Task<IReadOnlyList<Camera>> GetCamerasAsync(IEnumerable<CameraId> cameraIds)
		{
			// Cameras are fetched per distinct server.
			var serverIds = cameraIds.Select(cameraId => cameraId.ServerId).Distinct().ToList();
			return this.cameraListService.TryGetCamerasAsync(serverIds);
		}

		private static List<CameraId> GetCameraIds(IEnumerable<CameraRecordingsDO> newCameraRecordings)
		{
			// Every camera in the results needs an id value; Value throws otherwise.
			return newCameraRecordings.Select(cameraRecording => new CameraId(cameraRecording.Camera.Id.Value, cameraRecording.Camera.ServerId)).ToList();
		}

		private void NavigateToRecordings()
		{
			this.NavigateToRecordings(this.cameraRecordings);
		}

		private void NavigateToRecordings(IList<CameraRecordingsDO> recordings)
		{
			LayoutItem layoutItem = null;
			// No recordings gives a blank camera frame; for example, a user without permissions
			// gets an empty page.
			if (recordings.Count == 0)
			{
				// Playback page of user without any permissions should be blank.
				CameraViewFrame singleCamera = new CameraViewFrame(true);
				layoutItem = new ViewGroupLayoutItem(singleCamera, true, 0);
			}

			if (recordings.Count == 1)
			{
				PlaybackViewFrame singleCamera = this.CreatePlaybackViewFrame(recordings.First());
				layoutItem = new ViewGroupLayoutItem(singleCamera, true, 0);
			}
			else if (recordings.Count > 1)
			{
				// The grid holds at most MaxCameraCount frames; each starts as a 1x1 cell and
				// ArrangeLayoutItems positions them.
				if (recordings.Count > RecordingSelectionContainer.MaxCameraCount)
				{
					recordings = recordings.Take(RecordingSelectionContainer.MaxCameraCount).ToList();
				}

				GridViewFrame gridView = new GridViewFrame();
				foreach (var recording in recordings)
				{
					var playbackViewFrame = this.CreatePlaybackViewFrame(recording);
					var gridLayoutItem = new GridLayoutItem(playbackViewFrame, true, 0, 0, 1, 1, 0);
					gridView.LayoutItems.Add(gridLayoutItem);
				}

				gridView.ArrangeLayoutItems();
				gridView.Name = Properties.Resources.PlaybackTitle;
				layoutItem = new ViewGroupLayoutItem(gridView, true, 0);
			}

			this.Navigate(layoutItem);
		}

		/// <summary>
		/// Every frame shares the current clock, so all cameras play in lockstep; the tilt comes
		/// from the camera cache when the server is connected.
		/// </summary>
		private PlaybackViewFrame CreatePlaybackViewFrame(CameraRecordingsDO recording)
		{
			var cameraId = new CameraId(recording.Camera.Id, recording.Camera.ServerId);
			var tilt = this.GetTiltOrientation(cameraId);
			return new PlaybackViewFrame { CameraRecordings = recording, Clock = this.clock, TiltOrientation = tilt };
		}

		/// <summary>
		/// Playback is paused while the page is replaced, and the flag plus position let
		/// HandlePlaybackFrameNavigated continue from the same moment.
		/// </summary>
		private void HandlePlaybackFrameNavigating(object sender, System.Windows.Navigation.NavigatingCancelEventArgs e)
		{
			this.log.Debug("PlaybackFrame_Navigating - Starting to navigate to page.");
			if (this.clock.IsPlaying)
			{
				this.clock.Pause();
				this.resumePlayback = true;
				this.LastPlaybackPosition = this.clock.Position;
			}
		}

		/// <summary>
		/// The view model comes from the extra data passed by Navigate, or from the page's
		/// DataContext for journal navigation; with neither, the page is left untouched.
		/// </summary>
		private void HandlePlaybackFrameNavigated(object sender, System.Windows.Navigation.NavigationEventArgs e)
		{
			var newPage = (ViewPage)e.Content;
			var viewPageViewModel = (ViewPageViewModel)e.ExtraData ?? (ViewPageViewModel)newPage.DataContext;
			if (viewPageViewModel == null)
			{
				return;
			}

			newPage.DataContext = viewPageViewModel;
			var viewModel = (IPlaybackControlViewModel)this.DataContext;
			viewModel.ViewPageViewModel = viewPageViewModel;
			var playback = viewPageViewModel.SelectedViewFrameViewModel as PlaybackViewFrameViewModel;
			if (playback != null)
			{
				playback.IsSmartSearchEnabled = this.IsSmartSearchEnabled;
			}

			this.CurrentViewPage = newPage;

			// Removes every back entry so the user cannot go back to pages whose frames hold a
			// disposed clock.
			if (this.clearJournalOnNextNavigation)
			{
				while (this.PlaybackFrame.CanGoBack)
				{
					this.PlaybackFrame.RemoveBackEntry();
				}

				this.clearJournalOnNextNavigation = false;
			}

			// Playback resumes only when the control is loaded and visible; otherwise
			// HandlePlaybackControlLoaded handles it later. ResumePaused still briefly starts the
			// clock so frames show the current position.
			if (this.HasRecordings && this.IsLoaded && this.IsVisible)
			{
				if (this.resumePlayback)
				{
					this.ResumePlayback();
				}
				else
				{
					// Ensure that play and pause button is updated to the correct state (paused).
					this.ResumePaused();
				}
			}
		}

		private void SetServerIdFromRecordings()
		{
			// The first recording of any camera sets the server; with no recordings the previous
			// server id stays.
			RecordingViewModel recordingViewModel = this.cameraRecordings.SelectMany(cameraRecording => cameraRecording.Recordings)
				.FirstOrDefault();

			if (recordingViewModel != null)
			{
				this.serverId = recordingViewModel.ServerId;
			}
		}

		/// <summary>
		/// Runs on every load: it reapplies the speed to the clock, gives the frame keyboard focus
		/// for the key bindings, restores the last position when the clock range contains it, and
		/// queues Play at background priority if playback should resume.
		/// </summary>
		private void HandlePlaybackControlLoaded(object sender, RoutedEventArgs e)
		{
			if (!this.hasBeenLoadedBefore)
			{
				this.hasBeenLoadedBefore = true;

				// Listen to recording search
				this.recordingSearchService.SearchFinished += this.OnSearchFinished;
				this.recordingSearchService.AfterSearchFinished += this.OnAfterSearchFinished;

				// Set commands to execute in viewModel
				IPlaybackControlViewModel viewModel = (IPlaybackControlViewModel)this.DataContext;
				viewModel.NextTrackCommand = new RelayCommand(this.ExecuteNextTrack, this.CanExecuteNextTrack);
				viewModel.PreviousTrackCommand = new RelayCommand(this.ExecutePreviousTrack, this.CanExecutePreviousTrack);
			}

			// Set speed ratio
			if (this.clock != null)
			{
				this.SetSpeedRatio(this.SpeedRatio);
			}

			this.PlaybackFrame.Focus();

			if (this.LastPlaybackPosition != null)
			{
				if (this.clock.IsWithinTimeRange(this.LastPlaybackPosition.Value))
				{
					this.ClockPosition = this.LastPlaybackPosition.Value;
				}
			}

			if (this.HasRecordings)
			{
				// Background will be done after other painting operations.
				ThreadStart del = () =>
				{
					if (this.IsVisible && this.resumePlayback)
					{
						this.Play();
					}
				};
				this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, del);
			}
		}

		/// <summary>
		/// Stores the position and whether the clock was playing so the next Loaded can restore
		/// both, then stops the clock and timers.
		/// </summary>
		private void HandlePlaybackControlUnloaded(object sender, RoutedEventArgs e)
		{
			this.LastPlaybackPosition = this.ClockPosition;
			this.resumePlayback = this.clock.IsPlaying;
			this.clock.Pause();
			this.CleanupTimers();
		}

		/// <summary>
		/// Keeps the intent to play in resumePlayback before the clock goes away; until AddClock
		/// runs, clock is null and ClockPosition reads null.
		/// </summary>
		private void RemoveClock()
		{
			if (this.clock != null)
			{
				if (this.clock.IsPlaying)
				{
					this.resumePlayback = true;
				}

				this.clock.Pause();
				this.clock.StateChanged -= this.HandleClockStateChanged;
				this.clock.Tick -= this.HandleClockTick;
				this.clock.StepCompleted -= this.HandleClockStepCompleted;
				this.clock.Dispose();
				this.clock = null;
			}
		}

		/// <summary>
		/// Completes a forward step started by clock.Step: it cancels the one-second fallback,
		/// applies the reported position, re-enables stepping and scrolls the timeline to it.
		/// </summary>
		private void HandleClockStepCompleted(object sender, StepCompletedEventArgs e)
		{
			this.StopVerifySteppingTimer();
			this.steppingExecuted = true;
			this.clock.SetPosition(e.Position);
			this.steppingAllowed = true;
			this.Timeline.EnsureDateTimeIsVisible(this.clock.Position);

			// Update canExecute on next and previous buttons
			CommandManager.InvalidateRequerySuggested();
		}

		private void HandleClockTick(object sender, TickEventArgs e)
		{
			// While the marker is dragged, the tick is ignored so the clock does not pull the
			// marker away from the mouse.
			if (this.markerChanging == false)
			{
				this.UpdateTimelineMarkers(e.Position);
			}
		}

		private void HandleClockStateChanged(object sender, StateChangedEventArgs e)
		{
			this.log.Info("clock_StateChanged - {0}", e.State);
			switch (e.State)
			{
				case PlaybackClockState.Playing:
					this.UpdatePlayPauseButtons(true);
					break;

				// A pause caused by holding the step-previous button leaves the button in its
				// playing state, since mouse-up restarts playback.
				case PlaybackClockState.Paused when !this.wasPlaying:
					this.UpdatePlayPauseButtons(false);
					break;
			}

			CommandManager.InvalidateRequerySuggested();
		}

		/// <summary>
		/// Buffering changes which commands are available, so WPF is asked to query CanExecute
		/// again.
		/// </summary>
		private static void HandleClockBuffering(object sender, EventArgs eventArgs)
		{
			CommandManager.InvalidateRequerySuggested();
		}

		private void RefreshPosterFrames()
		{
			// Applies the same position again only when the clock is paused or buffering.
			if (this.clock.IsPaused || this.clock.IsBuffering)
			{
				this.log.Debug("RefreshPosterFrames - Setting position again.");
				this.clock.SetPosition(this.clock.Position);
			}
		}

		private void HandleTimerContinuousSkipElapsed(object sender, ElapsedEventArgs e)
		{
			// System.Timers raises Elapsed on a pool thread; Invoke runs the skip on the UI
			// thread. When no further frames exist in the skip direction, the tick does nothing,
			// but the timer keeps running.
			this.Dispatcher.Invoke((ThreadStart)delegate
			{
				if ((this.continuousSkipSeconds > 0 && !this.CanExecuteStepNext())
					|| (this.continuousSkipSeconds < 0 && !this.CanExecuteStepPrevious()))
				{
					return;
				}

				this.Skip(this.continuousSkipSeconds);
			});
		}

		/// <summary>
		/// Holding the button pauses playback; wasPlaying then makes the step command skip back 5 s
		/// instead of frame stepping.
		/// </summary>
		private void ButtonStepPrevious_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			if (this.clock.IsPlaying)
			{
				this.wasPlaying = true;
				this.Pause();
			}
		}

		private void ButtonStepPrevious_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			if (this.wasPlaying)
			{
				this.Play();
				this.wasPlaying = false;
			}
		}

		/// <summary>
		/// When paused and not held, it steps one frame back through ExecuteStep, unless a step is
		/// still running. Otherwise, while playing or with the button held, it skips back 5 s.
		/// </summary>
		private void ExecuteStepPrevious(object target, ExecutedRoutedEventArgs e)
		{
			Log.Context(() =>
			{
				this.log.Info(nameof(this.ExecuteStepPrevious));
				if (this.clock.IsPaused && !this.wasPlaying)
				{
					if (!this.steppingAllowed)
					{
						return;
					}

					this.steppingExecuted = false;
					this.ExecuteStep(isSteppingForward: false);
				}
				else
				{
					this.SkipBackward();
				}
			});
		}

		/// <summary>
		/// Step control for dewarped views.
		/// </summary>
		private void ExecuteDewarpStepNext()
		{
			// Dewarped views step through the same background target-time calculation as step
			// previous, not through clock.Step, so StepCompleted and the fallback timer are not
			// involved.
			if (this.clock.IsPaused && !this.wasPlaying)
			{
				if (!this.steppingAllowed)
				{
					return;
				}

				this.log.Info(nameof(this.ExecuteStepNext));
				this.steppingExecuted = false;
				this.ExecuteStep(isSteppingForward: true);
				return;
			}

			this.SkipForward();
		}

		/// <summary>
		/// The normal forward step asks the clock for one frame and waits for StepCompleted, with
		/// the one-second timer as fallback. While playing it skips 5 s, and when neither paused
		/// nor playing it does nothing.
		/// </summary>
		private void ExecuteStepNext(object target, ExecutedRoutedEventArgs e)
		{
			Log.Context(() =>
			{
				this.log.Info(nameof(this.ExecuteStepNext));
				if (this.CurrentViewPageViewModel.SelectedViewFrameViewModel != null && this.CurrentViewPageViewModel.SelectedViewFrameViewModel.IsDewarpSupported)
				{
					this.ExecuteDewarpStepNext();
					return;
				}

				if (this.clock.IsPaused)
				{
					if (!this.steppingAllowed)
					{
						return;
					}

					this.steppingAllowed = false;
					this.steppingExecuted = false;
					this.StartVerifySteppingTimer();

					// CanExecute of both step controls needs to be updated immediately.
					CommandManager.InvalidateRequerySuggested();

					var playback = this.GetSelectedPlaybackViewFrameDO();
					this.clock.Step(playback, 1);
				}
				else if (this.clock.IsPlaying)
				{
					this.SkipForward();
				}
			});
		}

		/// <summary>
		/// Runs on a timer thread; if the clock did not answer within one second, stepping is
		/// enabled again so the buttons do not stay disabled. The timer is stopped after the first
		/// tick in either case.
		/// </summary>
		private void VerifyStepExecuted(object sender, ElapsedEventArgs e)
		{
			if (this.steppingExecuted == false)
			{
				this.steppingExecuted = true;
				this.steppingAllowed = true;
			}

			this.StopVerifySteppingTimer();
		}

		/// <summary>
		/// Positions are read on the UI thread, the target is computed on a background task, and
		/// the result goes back through the dispatcher. The clock moves only if the target lies in
		/// the displayed interval after scrolling, but stepping is re-enabled either way.
		/// </summary>
		private void ExecuteStep(bool isSteppingForward)
		{
			this.steppingAllowed = false;

			// CanExecute of both step controls needs to be updated immediately.
			CommandManager.InvalidateRequerySuggested();

			var playback = this.GetSelectedPlaybackViewFrameDO();
			var times = this.clock.GetCurrentPlaybackPositions(playback);

			LongRunningTask.Run(
				() =>
					{
						var targetTime = GetStepTargetTime(isSteppingForward, times);

						WaitCallback wc = (state) =>
							{
								this.Timeline.EnsureDateTimeIsVisible(targetTime);

								if ((targetTime >= this.Timeline.DisplayedTimeInterval.StartTime)
									&& (targetTime <= this.Timeline.DisplayedTimeInterval.EndTime))
								{
									this.clock.SetPosition(targetTime);
								}

								this.steppingAllowed = true;

								// Update CanExecute on step control buttons
								CommandManager.InvalidateRequerySuggested();
							};

						this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, wc, targetTime);
					}).FailOnFaulted();
		}

		/// <summary>
		/// Each recording's current time is its start plus its playback offset. Forward takes the
		/// latest plus 100 ms and backward the earliest minus 100 ms: start 10:00:00 with offset 5
		/// s and start 10:00:02 with offset 4 s give 10:00:05 and 10:00:06, so forward is
		/// 10:00:06.100 and backward 10:00:04.900.
		/// </summary>
		private static DateTime GetStepTargetTime(bool isSteppingForward, Dictionary<RecordingViewModel, TimeSpan> times)
		{
			// recording.StartTime is the offset to local time, so we continue with local time here
			var stepDestinations = times.Select(pair => pair.Key.StartTime + pair.Value);
			return isSteppingForward ? stepDestinations.Max() + TimeSpan.FromMilliseconds(100) : stepDestinations.Min() - TimeSpan.FromMilliseconds(100);
		}

		private void CanExecuteStepNext(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = this.CanExecuteStepNext();
		}

		/// <summary>
		/// Also updates IsPlayingBack as a side effect of the command query. When paused, it is
		/// true if any recording of the selected frame has not reached its end.
		/// </summary>
		private bool CanExecuteStepNext()
		{
			if (this.clock != null)
			{
				this.IsPlayingBack = this.clock.IsPlaying || this.wasPlaying;
				if (this.IsPlayingBack || this.wasPlaying)
				{
					// Playback is allowed to move forward since HasMoreRecording has not been checked yet.
					return true;
				}

				var playback = this.GetSelectedPlaybackViewFrameDO();
				if (playback != null)
				{
					var times = this.clock.GetCurrentPlaybackPositions(playback);
					return times.Any(item => item.Key.StartTime + item.Value < item.Key.EndTime);
				}
			}

			return false;
		}

		private void CanExecuteStepPrevious(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = this.CanExecuteStepPrevious();
		}

		/// <summary>
		/// When paused, stepping back is possible if any recording of the selected frame has moved
		/// past its start (offset above zero); it also updates IsPlayingBack.
		/// </summary>
		private bool CanExecuteStepPrevious()
		{
			if (this.clock != null)
			{
				this.IsPlayingBack = this.clock.IsPlaying || this.wasPlaying;
				if (this.IsPlayingBack || this.wasPlaying)
				{
					return true;
				}

				var playback = this.GetSelectedPlaybackViewFrameDO();
				if (playback != null)
				{
					var times = this.clock.GetCurrentPlaybackPositions(playback);
					return times.Any(item => item.Value > TimeSpan.Zero);
				}
			}

			return false;
		}

		private void ExecutePlayPause(object target, ExecutedRoutedEventArgs e)
		{
			Log.Context(() =>
			{
				// Play first reapplies the slider speed, because pausing resets the clock to 1x;
				// pausing then drops back to normal speed.
				if (!this.clock.IsPlaying)
				{
					this.log.Info("ExecutePlayPause - Play");
					this.RestoreSpeedRatioAfterStepping();
					this.Play();
				}
				else
				{
					this.log.Info("ExecutePlayPause - Pause");
					this.Pause();
					this.ResetSpeedRatioAfterPause();
				}
			});
		}

		/// <summary>
		/// Only acts when the clock is not at 1x. After the speed reset it moves the position 1 ms
		/// past the selected frame's first current recording position, for example start 10:00:00
		/// with offset 12.5 s gives 10:00:12.501; without one it moves the clock position by 1 ms.
		/// </summary>
		private void ResetSpeedRatioAfterPause()
		{
			// Set speed ratio to default 
			if (this.clock.SpeedRatio != 1)
			{
				this.clock.SpeedRatio = 1;

				var playback = this.GetSelectedPlaybackViewFrameDO();
				if (playback != null)
				{
					var positions = this.clock.GetCurrentPlaybackPositions(playback);
					if (positions.Count > 0)
					{
						var recording = positions.Keys.First();
						this.clock.SetPosition(recording.StartTime + positions[recording] + TimeSpan.FromMilliseconds(1));
						return;
					}
				}

				this.clock.SetPosition(this.clock.Position + TimeSpan.FromMilliseconds(1));
			}
		}

		private void RestoreSpeedRatioAfterStepping()
		{
			this.UpdateSpeedRatio(this.SpeedRatio);
		}

		private void CanExecutePlayPause(object sender, CanExecuteRoutedEventArgs e)
		{
			// Besides answering the command, this enables or disables the whole media control
			// panel, which needs permission and at least one camera with recordings.
			e.CanExecute = this.CanAccessRecordedVideo && this.cameraRecordings.Any(c => c.Recordings.Any());
			this.mediaControls.IsEnabled = e.CanExecute;
		}

		/// <summary>
		/// Jumps to the previous recording start and scrolls the timeline to it; when none exists,
		/// the clock stays put.
		/// </summary>
		private void ExecutePreviousTrack()
		{
			this.log.Info(nameof(this.ExecutePreviousTrack));
			var previousStartPosition = this.FindPreviousStartPosition(this.clock.Position);
			if (previousStartPosition != null)
			{
				this.clock.SetPosition(previousStartPosition.Value);
				this.Timeline.EnsureDateTimeIsVisible(this.clock.Position);
			}
		}

		private bool CanExecutePreviousTrack()
		{
			if (this.clock == null || this.Timeline.DisplayedTimeInterval == null)
			{
				return false;
			}

			var hasPrev = this.FindPreviousStartPosition(this.clock.Position) != null;
			// While playing the command stays enabled even without an earlier start, since
			// FindPreviousStartPosition may then return the current recording's start.
			return hasPrev || this.clock.IsPlaying;
		}

		private void ExecuteNextTrack()
		{
			this.log.Info(nameof(this.ExecuteNextTrack));
			// FindNextStartTime searches across all loaded cameras; without a later start nothing
			// happens.
			var nextStartPosition = this.cameraRecordings.FindNextStartTime(this.clock.Position);
			if (nextStartPosition != null)
			{
				this.clock.SetPosition(nextStartPosition.Value);
				this.Timeline.EnsureDateTimeIsVisible(this.clock.Position);
			}
		}

		private bool CanExecuteNextTrack()
		{
			if (this.clock == null || this.Timeline.DisplayedTimeInterval == null)
			{
				return false;
			}

			return this.cameraRecordings.FindNextStartTime(this.clock.Position) != null;
		}

		private void HandleTimelineMarkerChangeStart(object sender, RoutedEventArgs e)
		{
			this.markerChanging = true;
			this.log.Debug("Marker changing: {0}", this.markerChanging);
		}

		/// <summary>
		/// When the drag ends, the clock takes the dropped time and the marker is set from it,
		/// since ticks were ignored during the drag.
		/// </summary>
		private void HandleTimelineMarkerChangeEnd(object sender, RoutedPropertyChangedEventArgs<DateTime> e)
		{
			this.markerChanging = false;
			this.log.Debug("Marker changing: {0}", this.markerChanging);

			this.ClockPosition = e.NewValue;
			this.UpdateTimelineMarkers(e.NewValue);
		}

		private void TimelinePlayRecordingClicked(object sender, RecordingEventArgs e)
		{
			this.log.Info("StartPlayback from timeline");
			// Starts the clicked recording from its beginning.
			this.ClockPosition = e.StartTime;
			this.Play();
		}

		private void HandleTimelineRecordingDoubleClicked(object sender, RecordingEventArgs e)
		{
			this.log.Info("StartPlayback from timeline");
			this.Play();
		}

		private void StartPlayback(object sender, RoutedEventArgs e)
		{
			this.log.Info("StartPlayback");
			this.Play();
		}

		/// <summary>
		/// The label always follows the slider, but the clock gets the new speed only while
		/// playing; when paused, ExecutePlayPause applies it at the next play.
		/// </summary>
		private void SetSpeedRatio(double newSpeedRatio)
		{
			this.DisplaySpeedRatio(newSpeedRatio);

			if (this.clock.IsPlaying)
			{
				this.UpdateSpeedRatio(newSpeedRatio);
			}
		}

		private void DisplaySpeedRatio(double newValue)
		{
			var absRatio = CalculateSpeedRatio(newValue);
			// Negative exponents read as slower and others as faster, with the magnitude shown: -2
			// reads as slower by 4.
			var label = newValue >= 0 ? Properties.Resources.Playback_SpeedRatio_Faster : Properties.Resources.Playback_SpeedRatio_Slower;
			this.SpeedRatioLabel = string.Format(CultureInfo.CurrentCulture, label, absRatio);
		}

		private void UpdateSpeedRatio(double newValue)
		{
			var absRatio = CalculateSpeedRatio(newValue);
			// Negative exponents become fractions: -2 gives 1/4 = 0.25, +2 gives 4.
			var speedRatio = newValue < 0 ? 1 / absRatio : absRatio;
			this.clock.RequestedSpeedRatio = speedRatio;
			this.clock.SpeedRatio = speedRatio;
		}

		/// <summary>
		/// While playing, a start less than one second of media time behind, scaled by speed,
		/// counts as the current track, so the jump goes one track further back. At 4x the margin
		/// is 4 s: 2 s after a start jumps to the start before it. When no previous start exists,
		/// the result is null.
		/// </summary>
		private DateTime? FindPreviousStartPosition(DateTime currentPosition)
		{
			if (this.clock.IsPlaying)
			{
				// Seconds to Milliseconds
				var safetyMargin = TimeSpan.FromMilliseconds(1000 * this.clock.SpeedRatio);
				var previousStartPosition = this.cameraRecordings.FindPreviousStartTime(currentPosition);
				var playbackOffset = currentPosition - previousStartPosition;
				if (playbackOffset < safetyMargin)
				{
					return this.cameraRecordings.FindPreviousStartTime(previousStartPosition.Value);
				}

				return previousStartPosition;
			}

			return this.cameraRecordings.FindPreviousStartTime(currentPosition);
		}

		private void UpdatePlayPauseButtons(bool isPlaying)
		{
			// The toggle is inverted: checked shows the paused state.
			this.mediaControls.PlayPauseButton.IsChecked = !isPlaying;
		}

		private void UpdateTimelineMarkers(DateTime position)
		{
			Parameter.Requires(position.IsUtc());

			// DateTime.MinValue and MaxValue serve as no-position values and never move the
			// marker.
			if (position != DateTime.MinValue && position != DateTime.MaxValue)
			{
				this.Timeline.MarkerDateTime = position;
			}

			// If mouse is over timeline control (mouse captured) we do not need to follow the clock
			if (this.clock.IsPlaying && Page.Timeline.IsMouseCaptureWithin == false)
			{
				this.Timeline.EnsureDateTimeIsVisible(position);
			}
		}

		/// <summary>
		/// Queued at background priority; the position is set again before Start, and the flag is
		/// cleared only once playback has really started.
		/// </summary>
		private void ResumePlayback()
		{
			// Background will be done after other painting operations.
			ThreadStart del = () =>
			{
				this.clock.SetPosition(this.clock.Position);
				this.clock.Start();
				this.resumePlayback = false;
			};
			this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, del);
		}

		/// <summary>
		/// Start and Pause in a row make the frames and the play/pause button show the current
		/// paused position.
		/// </summary>
		private void ResumePaused()
		{
			// Background will be done after other painting operations.
			ThreadStart del = () =>
			{
				this.clock.SetPosition(this.clock.Position);
				this.clock.Start(); // Necessary to update position
				this.clock.Pause();
			};
			this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, del);
		}

		/// <summary>
		/// The selected cell of a grid takes precedence over a single layout item's frame; null
		/// when no playback frame is present.
		/// </summary>
		private PlaybackViewFrame GetSelectedPlaybackViewFrameDO()
		{
			var gridViewWithPlayback = this.FindVisualChild<GridViewFrameControl>();
			if (gridViewWithPlayback != null)
			{
				return gridViewWithPlayback.SelectedViewFrame as PlaybackViewFrame;
			}

			var layoutItemWithPlayback = this.FindVisualChild<LayoutItemControl>();
			if (layoutItemWithPlayback != null && layoutItemWithPlayback.PlaybackViewFrame != null)
			{
				return layoutItemWithPlayback.PlaybackViewFrame.PlaybackViewFrame;
			}

			return null;
		}

		/// <summary>
		/// Only one fallback timer exists at a time; VerifyStepExecuted stops it after the first
		/// tick even though System.Timers repeats by default.
		/// </summary>
		private void StartVerifySteppingTimer()
		{
			if (this.verifySteppingTimer == null)
			{
				this.verifySteppingTimer = new Timer
				{
					Interval = 1000
				};
				this.verifySteppingTimer.Elapsed += this.VerifyStepExecuted;

				this.verifySteppingTimer.Start();
			}
		}

		private void StopVerifySteppingTimer()
		{
			if (this.verifySteppingTimer != null)
			{
				this.verifySteppingTimer.Stop();
				this.verifySteppingTimer.Elapsed -= this.VerifyStepExecuted;
				this.verifySteppingTimer.Dispose();
				this.verifySteppingTimer = null;
			}
		}

		/// <summary>
		/// Disposing the continuous-skip timer also stops it; the step fallback timer is released
		/// through StopVerifySteppingTimer.
		/// </summary>
		private void CleanupTimers()
		{
			if (this.timerContinuousSkip != null)
			{
				this.timerContinuousSkip.Elapsed -= this.HandleTimerContinuousSkipElapsed;
				this.timerContinuousSkip.Dispose();
				this.timerContinuousSkip = null;
			}

			this.StopVerifySteppingTimer();
		}

		private void ExecuteTimelineZoomIn(object sender, ExecutedRoutedEventArgs e)
		{
			this.log.Info("ControlEvent - Zoom in button");
			this.Timeline.ZoomIn();
		}

		private void CanExecuteTimelineZoomIn(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = this.Timeline.CanZoomIn();
		}

		private void ExecuteTimelineZoomOut(object sender, ExecutedRoutedEventArgs e)
		{
			this.log.Info("ControlEvent - Zoom out button");
			this.Timeline.ZoomOut();
		}

		private void CanExecuteTimelineZoomOut(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = this.Timeline.CanZoomOut();
		}

		private void ExecuteTimelineZoomArea(object sender, ExecutedRoutedEventArgs e)
		{
			this.log.Info("ControlEvent - Zoom Area button");
			// The command parameter must be a bool, or the cast throws.
			this.Timeline.ZoomArea((bool)e.Parameter);
		}

		private void CanExecuteTimelineZoomArea(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = this.Timeline.CanZoomArea();
		}

		/// <summary>handles PreviewKeyDown event on Frame. Prevents F5 refresh that breaks the player.</summary>
		private void HandlePlaybackFramePreviewKeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.F5)
			{
				e.Handled = true;
			}
		}

		/// <summary>
		/// Double-clicking over the video page switches between split and single view.
		/// </summary>
		private void OnPreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			// MouseDoubleClick is raised on every mousedown, is marked as hanlded and may/is raised in other controls.
			if (this.CurrentViewPage != null && this.CurrentViewPage.IsMouseOver)
			{
				this.CurrentViewPage.ToggleSplitViewSingleView();
			}
		}

		/// <summary>
		/// Falls back to NotApplicable when the server is offline or the camera is not in its
		/// cache.
		/// </summary>
		private TiltOrientationType GetTiltOrientation(CameraId cameraId)
		{
			if (this.serverInformationService.IsConnected(cameraId.ServerId))
			{
				CameraModel camera = this.cacheService.GetCache<ICameraCache>(cameraId.ServerId).FindById(cameraId);

				if (camera != null)
				{
					return camera.Capabilities.TiltOrientation;
				}
			}

			return TiltOrientationType.NotApplicable;
		}

		/// <summary>
		/// Clears the selection on the old page before navigation replaces it.
		/// </summary>
		private void DeselectCurrentlySelectedViewFrame()
		{
			if (this.CurrentViewPageViewModel != null)
			{
				this.CurrentViewPageViewModel.ViewFrameViewModel.IsSelected = false;
			}
		}
	}
}
