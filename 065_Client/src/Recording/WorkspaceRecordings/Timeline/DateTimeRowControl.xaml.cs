/*
 * A WPF timeline row that shows a displayed time window inside a maximum window and redraws its
 * current-time, start and end markers and date lines on every arrange pass. Users can zoom in
 * fixed steps, zoom to a dragged area, pan, or drag the marker to scrub. A mouse press either
 * records the anchor point of a zoom-area drag or moves the marker and starts scrubbing; mouse
 * move shades the area outside the selection; release stops scrubbing and applies any area zoom.
 * Every change of MarkerDateTime raises MarkerChanged, which redraws markers and, while scrubbing,
 * sends a frame request to the scrubbing service. When the scrubbing service reports that
 * scrubbing has started, playback pauses; when it stops, playback resumes only if it was playing
 * before.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.ClientCommunication.Prism;
using Client.Common;
using Client.Common.UI.UIHelpers;
using Client.Configuration.Cameras.ScheduledExport.Data;
using Client.Recording.Scrubbing;
using Client.Recording.WorkspaceRecordings.Playback;
using Client.Recording.WorkspaceRecordings.Timeline.Private;
using CameraRecordingsDO = Client.Configuration.Cameras.ScheduledExport.Data.CameraRecordingsDO;
using DateTimeIntervalDO = Client.Configuration.Cameras.ScheduledExport.Data.DateTimeIntervalDO;

namespace Client.Recording.WorkspaceRecordings.Timeline
{
	/// <summary>
	/// Interaction logic for DateTimeRowControl.xaml
	/// </summary>
	public partial class DateTimeRowControl
	{
		public static readonly DependencyProperty MaximumIntervalProperty =
			DependencyProperty.Register("MaximumInterval", typeof(DateTimeIntervalDO), typeof(DateTimeRowControl));
		public static readonly DependencyProperty DisplayedTimeIntervalProperty =
			DependencyProperty.Register("DisplayedTimeInterval", typeof(DateTimeIntervalDO), typeof(DateTimeRowControl));
		public static readonly DependencyProperty InControlModeProperty =
			DependencyProperty.Register("InControlMode", typeof(bool), typeof(DateTimeRowControl));
		public static readonly DependencyProperty IsZoomingAreaProperty =
			DependencyProperty.Register("IsZoomingArea", typeof(bool), typeof(DateTimeRowControl));
		/// <summary>
		/// Its change callback raises MarkerChanged, so every marker change redraws the markers and
		/// may feed the scrubber.
		/// </summary>
		public static readonly DependencyProperty MarkerDateTimeProperty =
			DependencyProperty.Register("MarkerDateTime", typeof(DateTime?), typeof(DateTimeRowControl), new PropertyMetadata(OnMarkerChanged));
		
		private readonly IScrubbingService scrubbingService;
		/// <summary>
		/// X coordinate, in DisplayCanvas space, where the current zoom-area drag started; later
		/// mouse moves and the release compare against it.
		/// </summary>
		private double point;
		private PlaybackControl playbackControl;
		/// <summary>
		/// wasPlaying keeps the playback state from when scrubbing began, so it can be restored
		/// when scrubbing stops; isScrubbing guards against starting scrubbing twice in one press.
		/// </summary>
		private bool wasPlaying, isScrubbing;
		/// <summary>
		/// Recordings captured when scrubbing starts and reused for every frame update until it
		/// ends.
		/// </summary>
		private IList<CameraRecordingsDO> currentPlayingRecordings;
		/// <summary>
		/// DateTime.MinValue marks "not yet recorded"; PerformMouseDown fills it only once.
		/// </summary>
		private DateTime oldValue = DateTime.MinValue;


        public DateTimeRowControl()
        {
            // The service is resolved before InitializeComponent and then subscribed for scrubbing
            // state changes.
            this.scrubbingService = ServiceLocator.Get<IScrubbingService>();
            this.InitializeComponent();
            scrubbingService.ScrubbingStateChanged += OnScrubbingStateChanged;
            // The control handles its own event, so OnMarkerChanged, which invokes MarkerChanged
            // directly, always has at least this handler.
            MarkerChanged += new RoutedEventHandler(DateTimeRowControl_MarkerChanged);
        }

        public event RoutedEventHandler MarkerChanged;

        #region Properties

        public DateTimeIntervalDO MaximumInterval
		{
			get { return (DateTimeIntervalDO)this.GetValue(MaximumIntervalProperty); }
			set { this.SetValue(MaximumIntervalProperty, value); }
		}

		public DateTimeIntervalDO DisplayedTimeInterval
		{
			get { return (DateTimeIntervalDO)this.GetValue(DisplayedTimeIntervalProperty); }
			set { this.SetValue(DisplayedTimeIntervalProperty, value); }
		}

		public bool InControlMode
		{
			get { return (bool)this.GetValue(InControlModeProperty); }
			set { this.SetValue(InControlModeProperty, value); }
		}

		public bool IsZoomingArea
		{
			get { return (bool)this.GetValue(IsZoomingAreaProperty); }
			set { this.SetValue(IsZoomingAreaProperty, value); }
		}

		public DateTime? MarkerDateTime
		{
			get { return (DateTime?)this.GetValue(MarkerDateTimeProperty); }
			set
			{
				// Only null or UTC values are accepted when set through this property; WPF
				// bindings and SetValue calls bypass this setter and its check.
				Parameter.Requires(value == null || value.Value.IsUtc(), "MarkerDateTime");
				this.SetValue(MarkerDateTimeProperty, value);
			}
		}

		internal DateTime OldValue
		{
			get
			{
				return oldValue;
			}

			set
			{
				oldValue = value;
			}
		}

		private ISelectionMarkersControlViewModel SelectionMarkersControlViewModel
		{
			get
			{
				// DataContext must be the concrete DateTimeRowControlViewModel; any other type
				// throws InvalidCastException here.
				var dataContext = (DateTimeRowControlViewModel)DataContext;
				return dataContext.SelectionMarkersControlViewModel;
			}
		}

		private IDateTimeRowControlViewModel DateTimeRowControlViewModel
		{
			get { return (IDateTimeRowControlViewModel)DataContext; }
		}


		#endregion Properties

		#region Methods

		/// <summary>Invoked whenever application code or internal processes (such as a rebuilding layout pass) call <see cref="M:System.Windows.Controls.Control.ApplyTemplate"/>. In simplest terms, this means the method is called just before a UI element displays in an application. For more information, see Remarks.</summary>
		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();
            // The playback control found here is used by scrubbing start, frame updates and the
            // pause/resume logic, which all need it to exist.
            playbackControl = DataBindingHelper.FindParent<PlaybackControl>(this);
		}

		public void ZoomAreaUnchecked()
		{
			this.IsZoomingArea = false;
			this.LeftZoomMarker.Visibility = Visibility.Hidden;
			this.RightZoomMarker.Visibility = Visibility.Hidden;
			// Cursors are reset on the parent timeline's items, the border and this control,
			// undoing ZoomAreaChecked.
			this.FindVisualParent<TimelineControl>().itemscontrol.Cursor = Cursors.Arrow;
			this.Border.Cursor = Cursors.Arrow;
			this.Cursor = Cursors.Arrow;
			this.DateTimeRowControlViewModel.IsZoomingArea = false;
		}

		public void ZoomAreaChecked()
		{
			this.IsZoomingArea = true;
			// Only enters zoom mode and changes cursors; the shading markers appear on the next
			// mouse press.
			this.FindVisualParent<TimelineControl>().itemscontrol.Cursor = Cursors.SizeWE;
			this.Border.Cursor = Cursors.SizeWE;
			this.Cursor = Cursors.SizeWE;
			this.DateTimeRowControlViewModel.IsZoomingArea = true;
		}

		public void ZoomToDuration(TimeSpan duration)
		{
			// The requested duration is capped to the whole maximum window, so the shifts below
			// can always bring the result inside it.
			if (duration > MaximumInterval.Duration)
			{
				duration = MaximumInterval.Duration;
			}
			if (MarkerDateTime != null)
			{
				// The marker keeps its relative position: with 10:00-12:00 shown and the marker at
				// 10:30, portion is 0.25; zooming to 1 hour gives an offset of 15 minutes, so the
				// new window is 10:15-11:15.
				TimeSpan diff = MarkerDateTime.Value - DisplayedTimeInterval.StartTime;
				double portion = diff.Ticks / (double)DisplayedTimeInterval.Duration.Ticks;

				var centerTicks = (long)(duration.Ticks * portion);
				var timeSpan = TimeSpan.FromTicks(centerTicks);
				Asserter.Requires(MarkerDateTime.Value.IsUtc());
				DateTime start = MarkerDateTime.Value - timeSpan;
				var end = start + duration;
				// Shifting both ends by the same amount keeps the duration while moving the window
				// back inside the maximum bounds.
				if (start < this.MaximumInterval.StartTime)
				{
					//Can't go before minumum, so move forward
					TimeSpan timeToMove = this.MaximumInterval.StartTime - start;
					start = start + timeToMove;
					end = end + timeToMove;
				}
				else if (end > this.MaximumInterval.EndTime)
				{
					//Can't go after max, so move back
					TimeSpan timeToMove = end - this.MaximumInterval.EndTime;
					start = start - timeToMove;
					end = end - timeToMove;
				}
				this.DisplayedTimeInterval.Zoom(start, end);
			}
			else
			{
				// Without a marker the zoom centers on the middle of the current window:
				// 10:00-12:00 to 1 hour gives 10:30-11:30.
				var centerDate = DisplayedTimeInterval.StartTime +
					TimeSpan.FromSeconds(DisplayedTimeInterval.Duration.TotalSeconds / 2);
				var start = centerDate - TimeSpan.FromSeconds(duration.TotalSeconds / 2);
				var end = centerDate + TimeSpan.FromSeconds(duration.TotalSeconds / 2);
				if (start < this.MaximumInterval.StartTime)
				{
					//Can't go before minumum, so move forward
					TimeSpan timeToMove = this.MaximumInterval.StartTime - start;
					start = start + timeToMove;
					end = end + timeToMove;
				}
				else if (end > this.MaximumInterval.EndTime)
				{
					//Can't go after max, so move back
					TimeSpan timeToMove = end - this.MaximumInterval.EndTime;
					start = start - timeToMove;
					end = end - timeToMove;
				}
				this.DisplayedTimeInterval.Zoom(start, end);
			}
		}

		public void ZoomToTime(DateTime startTime, DateTime endTime)
		{
			// Each end is clamped to the maximum window separately, so the resulting window can be
			// shorter than requested.
			if (startTime < MaximumInterval.StartTime)
			{
				var diff = MaximumInterval.StartTime - startTime;
				startTime += diff;
			}
			if (endTime > MaximumInterval.EndTime)
			{
				var diff = endTime - MaximumInterval.EndTime;
				endTime -= diff;
			}
			this.DisplayedTimeInterval.Zoom(startTime, endTime);
		}

		public void ZoomIn()
		{
			// Picks the largest step strictly below the current duration: 5 hours becomes 3 hours
			// and 24 hours becomes 12 hours. At 1 minute or less, nothing changes.
			TimeSpan dur = DisplayedTimeInterval.Duration;
			if (dur > TimeSpan.FromDays(14))
			{
				this.ZoomToDuration(TimeSpan.FromDays(14));
			}
			else if (dur > TimeSpan.FromDays(7))
			{
				this.ZoomToDuration(TimeSpan.FromDays(7));
			}
			else if (dur > TimeSpan.FromDays(3))
			{
				this.ZoomToDuration(TimeSpan.FromDays(3));
			}
			else if (dur > TimeSpan.FromHours(24))
			{
				this.ZoomToDuration(TimeSpan.FromHours(24));
			}
			else if (dur > TimeSpan.FromHours(12))
			{
				this.ZoomToDuration(TimeSpan.FromHours(12));
			}
			else if (dur > TimeSpan.FromHours(6))
			{
				this.ZoomToDuration(TimeSpan.FromHours(6));
			}
			else if (dur > TimeSpan.FromHours(3))
			{
				this.ZoomToDuration(TimeSpan.FromHours(3));
			}
			else if (dur > TimeSpan.FromHours(1))
			{
				this.ZoomToDuration(TimeSpan.FromHours(1));
			}
			else if (dur > TimeSpan.FromMinutes(30))
			{
				this.ZoomToDuration(TimeSpan.FromMinutes(30));
			}
			else if (dur > TimeSpan.FromMinutes(15))
			{
				this.ZoomToDuration(TimeSpan.FromMinutes(15));
			}
			else if (dur > TimeSpan.FromMinutes(8))
			{
				this.ZoomToDuration(TimeSpan.FromMinutes(8));
			}
			else if (dur > TimeSpan.FromMinutes(4))
			{
				this.ZoomToDuration(TimeSpan.FromMinutes(4));
			}
			else if (dur > TimeSpan.FromMinutes(2))
			{
				this.ZoomToDuration(TimeSpan.FromMinutes(2));
			}
			else if (dur > TimeSpan.FromMinutes(1))
			{
				this.ZoomToDuration(TimeSpan.FromMinutes(1));
			}
		}

		public void ZoomOut()
		{
			Log.Info("ControlEvent - Zoom out button");
			// Picks the smallest step strictly above the current duration: 5 hours becomes 6 hours
			// and exactly 1 hour becomes 3 hours. Above 7 days, the whole maximum window is shown.
			var dur = DisplayedTimeInterval.Duration;
			if (dur <= TimeSpan.FromMinutes(1))
			{
				this.ZoomToDuration(TimeSpan.FromMinutes(2));
			}
			else if (dur <= TimeSpan.FromMinutes(2))
			{
				this.ZoomToDuration(TimeSpan.FromMinutes(4));
			}
			else if (dur <= TimeSpan.FromMinutes(4))
			{
				this.ZoomToDuration(TimeSpan.FromMinutes(8));
			}
			else if (dur <= TimeSpan.FromMinutes(8))
			{
				this.ZoomToDuration(TimeSpan.FromMinutes(15));
			}
			else if (dur <= TimeSpan.FromMinutes(15))
			{
				this.ZoomToDuration(TimeSpan.FromMinutes(30));
			}
			else if (dur <= TimeSpan.FromMinutes(30))
			{
				this.ZoomToDuration(TimeSpan.FromHours(1));
			}
			else if (dur <= TimeSpan.FromHours(1))
			{
				this.ZoomToDuration(TimeSpan.FromHours(3));
			}
			else if (dur <= TimeSpan.FromHours(3))
			{
				this.ZoomToDuration(TimeSpan.FromHours(6));
			}
			else if (dur <= TimeSpan.FromHours(6))
			{
				this.ZoomToDuration(TimeSpan.FromHours(12));
			}
			else if (dur <= TimeSpan.FromHours(12))
			{
				this.ZoomToDuration(TimeSpan.FromHours(24));
			}
			else if (dur <= TimeSpan.FromHours(24))
			{
				this.ZoomToDuration(TimeSpan.FromDays(3));
			}
			else if (dur <= TimeSpan.FromDays(3))
			{
				this.ZoomToDuration(TimeSpan.FromDays(7));
			}
			else if (dur <= TimeSpan.FromDays(7))
			{
				this.ZoomToDuration(TimeSpan.FromDays(14));
			}
			else
			{
				this.ZoomToDuration(MaximumInterval.Duration);
			}
		}

		public void PanLeft()
		{
			Log.Info("ControlEvent - Pan left button");
			// Passes a negative factor with the maximum window as the bound; PanRight passes the
			// same factor with a positive sign.
			this.DisplayedTimeInterval.Pan(-1.05, this.MaximumInterval);
		}

		public void PanRight()
		{
			Log.Info("ControlEvent - Pan right button");
			this.DisplayedTimeInterval.Pan(1.05, this.MaximumInterval);
		}


		public void EnsureDateTimeIsVisible(DateTime dateTime)
		{   
			// Acts only when the time lies outside the shown window but inside the maximum window;
			// otherwise the view is left as it is.
			if (!DisplayedTimeInterval.Contains(dateTime) && MaximumInterval.Contains(dateTime))
			{
				if (dateTime > DisplayedTimeInterval.EndTime)
				{
					// A later time is placed 75% of the way across: with 10:00-11:00 shown and a
					// target of 11:30, the new start is 10:45 and the offset passed is -45
					// minutes.
					var newStartTime = dateTime - TimeSpan.FromSeconds(DisplayedTimeInterval.Duration.TotalSeconds * 0.75);
                    var xscale = DisplayedTimeInterval.StartTime - newStartTime;
				    DisplayedTimeInterval.Pan(xscale, MaximumInterval);
				}
				else if (dateTime < DisplayedTimeInterval.StartTime)
				{
					// An earlier time is placed 25% of the way across: with 10:00-11:00 shown and
					// a target of 9:30, the new start is 9:15 and the offset passed is +45
					// minutes.
					var newStartTime = dateTime - TimeSpan.FromSeconds(DisplayedTimeInterval.Duration.TotalSeconds * 0.25);
                    var xscale = DisplayedTimeInterval.StartTime - newStartTime;
                    DisplayedTimeInterval.Pan(xscale, MaximumInterval);
				}
			} 
        }
        


        internal void PerformMouseDown(MouseEventArgs e)
		{
			var positionX = e.GetPosition(DisplayCanvas).X;
			// In zoom mode a press starts an area selection; otherwise it moves the marker and
			// starts scrubbing.
			if (this.DateTimeRowControlViewModel != null && this.DateTimeRowControlViewModel.IsZoomingArea)
			{
				//Starting to zoom
				if ((positionX < 0 || positionX > this.TopCanvas.ActualWidth))
				{
					//Not on the displayed time indicator, so don't zoom ;)
					this.DateTimeRowControlViewModel.IsZoomingArea = false;
					return;
				}
				this.IsZoomingArea = true;
				this.DateTimeRowControlViewModel.IsZoomingArea = true;
				point = positionX;
				this.LeftZoomMarker.Visibility = Visibility.Visible;
				this.RightZoomMarker.Visibility = Visibility.Visible;
				// Both shading markers first cover the full width and the parent's height;
				// MouseMove_Event then narrows them to the areas outside the selection.
				RightZoomMarker.Height = (this.Parent as FrameworkElement).ActualHeight;
				LeftZoomMarker.Height = (this.Parent as FrameworkElement).ActualHeight;
				LeftZoomMarker.Width = this.TopCanvas.ActualWidth;
				RightZoomMarker.Width = this.TopCanvas.ActualWidth;
				LeftZoomMarker.SetValue(Canvas.LeftProperty, 0.0);
				RightZoomMarker.SetValue(Canvas.LeftProperty, 0.0);
			}
			else
			{
				if (positionX < 0 || positionX > this.TopCanvas.ActualWidth)
				{
					//Not on the displayed time indicator, so don't move it
					return;
				}
				double xpos;
				//Set Old Value
				if (oldValue == DateTime.MinValue)
				{
					// The marker value before the first press is recorded only once, because the
					// MinValue check skips later presses.
					oldValue = this.MarkerDateTime ?? DateTime.MinValue;
				}
				//Set current Value
				xpos = this.LimitXValue(positionX);
				// The x position is clamped to the time area before it is converted to a date, so
				// the marker cannot leave the displayed window.
				var dt = this.DisplayedTimeInterval.PointToDateTime(xpos, this.TopCanvas.ActualWidth);
				// Setting the marker before isScrubbing becomes true means this first move redraws
				// the markers but sends no frame.
				this.MarkerDateTime = dt;
				if (!isScrubbing)
				{
					isScrubbing = true;
					InitScrubbing();
				}
			}
		}

		internal void MouseMove_Event(object sender, MouseEventArgs e)
		{
			if (e.LeftButton == MouseButtonState.Pressed)
			{
				double positionX = e.GetPosition(DisplayCanvas).X;
				// Only an area-zoom drag reacts to moves here. The left marker covers 0 to the
				// smaller x and the right marker covers the larger x to the full width, each
				// labelled with the date at its edge.
				if (IsZoomingArea)
				{
					//Zooming the Area
					var positionLimited = LimitXValue(positionX);
					var pon = Math.Min(point, positionLimited);
					var pop = Math.Max(point, positionLimited);
					this.RightZoomMarker.SetValue(Canvas.LeftProperty, Math.Max(point, positionLimited));
					this.LeftZoomMarker.Width = Math.Min(point, positionLimited);
					this.RightZoomMarker.Width = this.TopCanvas.ActualWidth - Math.Max(point, positionLimited);
					this.LeftZoomMarker.DateTimeText = this.DisplayedTimeInterval.PointToDateTimeText(pon, this.TopCanvas.ActualWidth);
					this.RightZoomMarker.DateTimeText = this.DisplayedTimeInterval.PointToDateTimeText(pop, this.TopCanvas.ActualWidth);
				}

			}
		}

		internal void MouseLeftButtonUp_Event(object sender, MouseEventArgs e)
		{
			this.currentTimeMarker.ReleaseMouseCapture();
			this.ReleaseMouseCapture();
			this.Cursor = Cursors.Arrow;
			// Scrubbing is stopped on every release, even one that ends an area zoom.
			isScrubbing = false;
			EndScrubbing();
			if (IsZoomingArea)
			{
				Log.Info("ControlEvent - Zoom area end");
				var positionLimited = LimitXValue(e.GetPosition(DisplayCanvas).X);
				var startPos = Math.Min(point, positionLimited);
				var endPos = Math.Max(point, positionLimited);
				var start = this.DisplayedTimeInterval.PointToDateTime(startPos, this.TopCanvas.ActualWidth);
				var end = this.DisplayedTimeInterval.PointToDateTime(endPos, this.TopCanvas.ActualWidth);
				// A drag of one pixel or less is taken as a click: dragging from 100 to 101 does
				// not zoom, and dragging from 100 to 150 zooms to the dates at those positions.
				if (endPos - startPos > 1)
				{
					Log.Info("ControlEvent - Zoom area start:{0}, end:{1}", start, end);
					this.DisplayedTimeInterval.Zoom(start, end);
				}
				// Zoom mode always ends after a release, whether or not a zoom was applied.
				this.ZoomAreaUnchecked();
			}
		}

		protected override Size ArrangeOverride(Size finalSize)
		{
		    // Markers and date lines are redrawn before the base arrange on each pass, so they
		    // follow size and interval changes.
		    ArrangeTimeIndicators();
		    return base.ArrangeOverride(finalSize);
		}



		#endregion Methods

		#region EventHandlers

		private static void OnMarkerChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var control = (DateTimeRowControl)d;
			control.MarkerChanged(control, new RoutedEventArgs());
		}

		private static bool IsMarkerSource(object source)
		{
			return source.GetType() == typeof(Line) || source.GetType() == typeof(System.Windows.Shapes.Path) || source.GetType() == typeof(LineTextBoxControl);
		}
		#endregion

		/// <summary>
		/// CanExecute handler that allows the command only when a parent TimelineControl exists and
		/// its selected rows have recordings.
		/// </summary>
		internal void RecordingsSelected(object sender, CanExecuteRoutedEventArgs e)
		{
			var ts = this.FindVisualParent<TimelineControl>();
			if (ts != null)
			{
				e.CanExecute = ts.SelectedRowsHasRecordings();
			}
			else
			{
				e.CanExecute = false;
			}
		}

        #region Private Methods

        private void InitScrubbing()
        {
            currentPlayingRecordings = this.playbackControl.GetCurrentPlayingRecordings();
            // Each playing recording becomes a CameraId built from its camera's Id and ServerId,
            // and scrubbing starts on that list.
            scrubbingService.StartScrubbing(currentPlayingRecordings.Select(r => new CameraId(r.Camera.Id, r.Camera.ServerId)).ToList(), true);
        }

        private void EndScrubbing()
        {

            scrubbingService.StopScrubbing();
        }


        private void ArrangeTimeIndicators()
        {
            // Nothing is drawn until an interval is bound. The date lines use the parent's height
            // and the first row's height.
            if (this.DisplayedTimeInterval != null)
            {
                DrawLineMarkers();
                var linePlacer = new DateLinePlacer(DisplayedTimeInterval, DisplayCanvas, (Parent as FrameworkElement).ActualHeight, FirstRow.ActualHeight);
                linePlacer.DrawDateLines();
            }
        }

        private void DateTimeRowControl_MarkerChanged(object sender, RoutedEventArgs e)
        {
            DrawLineMarkers();
            if (isScrubbing)
            {
                // The flag passed to UpdateFrame is true only when the shown window spans 2
                // minutes or less. The frame time is read from the playback control's own marker.
                var cheapFrame = this.DisplayedTimeInterval.Duration.TotalMinutes <= 2;
                scrubbingService.UpdateFrame(this.playbackControl.MarkerDateTime, currentPlayingRecordings, cheapFrame);
            }
        }

        private void Control_Unloaded(object sender, RoutedEventArgs e)
        {
            // Leaving zoom mode on unload keeps the view model from staying in zoom mode after the
            // control is gone.
            if (DateTimeRowControlViewModel != null)
            {
                DateTimeRowControlViewModel.IsZoomingArea = false;
            }
            IsZoomingArea = false;
        }

        private void Control_Loaded(object sender, RoutedEventArgs e)
        {
            ArrangeTimeIndicators();
        }

        private double ItemsWidthFactor(double displayedItems)
        {
            return DisplayCanvas.ActualWidth / displayedItems;
        }

        private void DrawLineMarkers()
        {
            SetCurrentMarker();
            // The start and end markers always follow the displayed window's bounds; SetMarker
            // decides whether they are visible.
            this.startMarker.DateTime = DisplayedTimeInterval.StartTime;
            SetMarker(startMarker);
            this.endMarker.DateTime = DisplayedTimeInterval.EndTime;
            SetMarker(endMarker);
            // The selection markers get the parent's current height on each redraw.
            SelectionMarkersControlViewModel.ParentHeight = (Parent as FrameworkElement).ActualHeight;
        }

        private void SetCurrentMarker()
        {
            // The current-time marker is hidden when it is unset or falls outside the shown
            // window.
            if (MarkerDateTime != null && DisplayedTimeInterval.Contains(MarkerDateTime.Value))
            {
                currentTimeMarker.DateTime = MarkerDateTime.Value;
                var ptX = DisplayedTimeInterval.DateTimeToPoint(MarkerDateTime.Value, TopCanvas.ActualWidth);
                currentTimeMarker.CalculateValues(ptX, (Parent as FrameworkElement).ActualHeight);
                this.currentTimeMarker.Visibility = Visibility.Visible;
                // The zoom panel is centered on the marker's x by shifting it left by half its
                // width.
                currentTimeMarker.ZoomPanel.SetValue(Canvas.LeftProperty, (ptX - currentTimeMarker.ZoomPanel.ActualWidth / 2));
            }
            else
            {
                this.currentTimeMarker.Visibility = Visibility.Hidden;
            }
            // Outside control mode the marker's text is hidden.
            if (!this.InControlMode)
            {
                currentTimeMarker.TextVisibility = Visibility.Hidden;
            }
        }

        private void SetMarker(LineTextBoxControl marker)
        {
            if (marker.DateTime != null && DisplayedTimeInterval.Contains(marker.DateTime.Value))
            {
                var ptX = DisplayedTimeInterval.DateTimeToPoint(marker.DateTime.Value, TopCanvas.ActualWidth);
                marker.CalculateValues(ptX, (Parent as FrameworkElement).ActualHeight);
                marker.Visibility = Visibility.Visible;
            }
            else
            {
                marker.Visibility = Visibility.Hidden;
            }
        }

        private double LimitXValue(double positionX)
        {
            // Clamps to the time area: -20 becomes 0, and 900 becomes 800 on an 800-wide canvas.
            return Math.Max(Math.Min(positionX, TopCanvas.ActualWidth), 0);
        }

        private void Border_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // A border size change forces a new arrange pass, which redraws the markers and date
            // lines through ArrangeOverride.
            InvalidateArrange();
        }

	    private void OnScrubbingStateChanged(object sender, ScrubbingStateEventArgs e)
	    {
	        // isScrubbing follows the service's reported state, so scrubbing stopped elsewhere
	        // also stops frame updates here.
	        isScrubbing = e.IsScrubbing;
            if (isScrubbing)
            {
                wasPlaying = playbackControl.IsPlaying;
                this.playbackControl.Pause();
            }
            else
            {
                // Playback resumes only if it was playing when scrubbing began.
                if (wasPlaying)
                {
                    this.playbackControl.Play();
                }
            }
	    }

        #endregion Private Methods
    }
}
