/*
 * Drives a WPF timeline that shows camera recordings as rows under a date/time ruler, DateTimeRow.
 * Zoom and pan calls are passed to DateTimeRow, and each has a Can method that allows it only
 * while the control is visible and the displayed interval lies inside the maximum interval.
 * InitControlMode loads the rows, sets the maximum interval and clamps the displayed interval.
 * Listeners on the displayed interval's StartTime and Duration trigger a redraw of every row and
 * of the ruler. Mouse handlers turn clicks and drags into marker-change events or zoom-area drags.
 * Export gathers recordings by the selected interval or by the marker, and keeps only those whose
 * camera privileges allow export.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.DependencyInjection;
using Telvonex.UI.Mvvm;
using Client.Common;
using Client.Common.Cache;
using Client.Common.Cameras.Data;
using Client.Common.Cameras.Process;
using Client.Common.DragAndDrop;
using Client.Common.UI.UIHelpers;
using Client.Configuration.Cameras.ScheduledExport.Data;
using Client.Properties;
using Client.Recording.WorkspaceRecordings.Export;
using Client.Recording.WorkspaceRecordings.Timeline.Private;
using Client.LiveView.Views.UI;
using JetBrains.Annotations;
using CameraRecordingsDO = Client.Configuration.Cameras.ScheduledExport.Data.CameraRecordingsDO;
using DateTimeIntervalDO = Client.Configuration.Cameras.ScheduledExport.Data.DateTimeIntervalDO;

namespace Client.Recording.WorkspaceRecordings.Timeline
{
    /// <summary>
    /// Interaction logic for TimelineControl.xaml
    /// </summary>
    public partial class TimelineControl
    {
        private readonly IServerSelectionService serverSelectionService;
        private readonly ISelectionMarkerService selectionMarkerService;
        private readonly IViewService viewService;
        /// <summary>
        /// These two descriptors are non-null only while listeners are attached to
        /// DisplayedTimeInterval. AddTimeIntervalListeners reads both being null as "not attached",
        /// and RemoveTimeIntervalListeners sets them back to null.
        /// </summary>
        private DependencyPropertyDescriptor startDescriptor;
        private DependencyPropertyDescriptor durationDescriptor;
        /// <summary>
        /// The maximum interval applied by the last InitControlMode call. The next call compares
        /// its new interval with this one to decide whether the displayed range should be reset.
        /// </summary>
        private DateTimeIntervalDO dateTimeInterval;

        /// <summary>
        /// Static routed commands, shared by every instance of the control.
        /// </summary>
        public static readonly RoutedCommand ZoomAreaCommand = new RoutedCommand();
        public static readonly RoutedCommand ZoomInCommand = new RoutedCommand();
        public static readonly RoutedCommand ZoomOutCommand = new RoutedCommand();

        public static readonly DependencyProperty CameraRecordingsProperty =
            DependencyProperty.Register("CameraRecordings", typeof(ObservableCollection<CameraRecordingsDO>), typeof(TimelineControl), null);

        /// <summary>
        /// Registered with a callback so that the first non-null value attaches the StartTime and
        /// Duration listeners.
        /// </summary>
        public static readonly DependencyProperty DisplayedTimeIntervalProperty =
            DependencyProperty.Register("DisplayedTimeInterval", typeof(DateTimeIntervalDO), typeof(TimelineControl),
                new PropertyMetadata(DisplayedTimeInterval_PropertyChanged));

        public static readonly DependencyProperty MarkerDateTimeProperty =
            DependencyProperty.Register("MarkerDateTime", typeof(DateTime?), typeof(TimelineControl));

        public static readonly DependencyProperty InControlModeProperty =
            DependencyProperty.Register("InControlMode", typeof(bool), typeof(TimelineControl));

        /// <summary>
        /// Defaults to Visible. Each change is pushed straight to the text of DateTimeRow's
        /// current-time marker.
        /// </summary>
        public static readonly DependencyProperty PlaybackMarkerTextVisibilityProperty =
            DependencyProperty.Register("PlaybackMarkerTextVisibility", typeof(Visibility), typeof(TimelineControl),
                new PropertyMetadata(Visibility.Visible, PlaybackMarkerTextVisibilityChanged));

        public event RoutedEventHandler MarkerChangeStart;

        public event RoutedPropertyChangedEventHandler<DateTime> MarkerChangeEnd;

        public event RoutedEventHandler StartPlayback;

        public event EventHandler<RecordingEventArgs> RecordingDoubleClicked;

        public event EventHandler<RecordingEventArgs> PlayRecordingClicked;

        public TimelineControl()
        {
            serverSelectionService = ServiceLocator.Get<IServerSelectionService>();
            selectionMarkerService = ServiceLocator.Get<ISelectionMarkerService>();
            viewService = ServiceLocator.Get<IViewService>();

            InitializeComponent();

            // Each event gets an empty handler, so it is never null. The handlers below can then
            // raise MarkerChangeStart, MarkerChangeEnd and the others without a null check.
            MarkerChangeStart += (sender, e) => { };
            MarkerChangeEnd += (sender, e) => { };
            StartPlayback += (sender, e) => { };
            RecordingDoubleClicked += (sender, e) => { };
            PlayRecordingClicked += (sender, e) => { };

            // Starts with an empty collection, so RecordingInterval and InitProperties can use
            // CameraRecordings before InitControlMode has run.
            CameraRecordings = new ObservableCollection<CameraRecordingsDO>();
        }

        public ObservableCollection<CameraRecordingsDO> CameraRecordings
        {
            get { return (ObservableCollection<CameraRecordingsDO>)GetValue(CameraRecordingsProperty); }
            private set { SetValue(CameraRecordingsProperty, value); }
        }

        public DateTimeIntervalDO DisplayedTimeInterval
        {
            get { return (DateTimeIntervalDO)GetValue(DisplayedTimeIntervalProperty); }
            set { SetValue(DisplayedTimeIntervalProperty, value); }
        }

        public DateTime? MarkerDateTime
        {
            get { return (DateTime?)GetValue(MarkerDateTimeProperty); }
            set
            {
                // Only null or UTC values pass this check. A DateTime with Local or Unspecified
                // kind fails the Requires.
                Parameter.Requires(value == null || value.Value.IsUtc());

                SetValue(MarkerDateTimeProperty, value);
            }
        }

        public bool InControlMode
        {
            get { return (bool)GetValue(InControlModeProperty); }
            set { SetValue(InControlModeProperty, value); }
        }

        public Visibility PlaybackMarkerTextVisibility
        {
            get { return (Visibility)GetValue(PlaybackMarkerTextVisibilityProperty); }
            set { SetValue(PlaybackMarkerTextVisibilityProperty, value); }
        }

        [CanBeNull]
        public DateTimeIntervalDO RecordingInterval
        {
            get
            {
                // Returns null unless at least one row holds a recording; this guard keeps
                // GetMinMaxFromRecordings off an empty sequence. Example: rows with recordings
                // 08:00–09:00 and 10:00–12:00 give the interval 08:00–12:00.
                if (CameraRecordings.Any(cameraRecording => cameraRecording.Recordings.Any()))
                {
                    DateTime minStart;
                    DateTime maxEnd;

                    GetMinMaxFromRecordings(CameraRecordings, out minStart, out maxEnd);

                    return new DateTimeIntervalDO
                    {
                        StartTime = minStart,
                        EndTime = maxEnd
                    };
                }

                return null;
            }
        }

        /// <summary>
        /// Maps the rows selected in the items control to their Camera.
        /// </summary>
        [CanBeNull]
        public IEnumerable<MinimalCameraViewModel> SelectedCameras
            => itemscontrol.SelectedItems.Cast<CameraRecordingsDO>().Select(c => c.Camera).Evaluate();

        public void ZoomIn()
        {
            DateTimeRow.ZoomIn();
        }

        /// <summary>
        /// Zoom in is allowed only while the displayed duration is still above the displayed
        /// interval's own MinimumDuration.
        /// </summary>
        public bool CanZoomIn()
        {
            return IsVisible &&
                DateTimeRow.DisplayedTimeInterval != null &&
                DateTimeRow.MaximumInterval != null &&
                DateTimeRow.DisplayedTimeInterval.Duration > DateTimeRow.DisplayedTimeInterval.MinimumDuration;
        }

        public void ZoomOut()
        {
            DateTimeRow.ZoomOut();
        }

        /// <summary>
        /// Zoom out is allowed while the displayed duration is shorter than the maximum interval's
        /// duration, so it stops once the whole range is shown.
        /// </summary>
        public bool CanZoomOut()
        {
            return IsVisible &&
                DateTimeRow.DisplayedTimeInterval != null &&
                DateTimeRow.MaximumInterval != null &&
                DateTimeRow.DisplayedTimeInterval.Duration < DateTimeRow.MaximumInterval.Duration;
        }

        public void ZoomToTime(DateTime startTime, DateTime endTime)
        {
            DateTimeRow.ZoomToTime(startTime, endTime);
        }

        public void PanLeft()
        {
            DateTimeRow.PanLeft();
        }

        /// <summary>
        /// Panning left is allowed while the displayed start is later than the maximum start.
        /// </summary>
        public bool CanPanLeft()
        {
            return IsVisible &&
                   DateTimeRow.DisplayedTimeInterval != null &&
                   DateTimeRow.MaximumInterval != null &&
                   DateTimeRow.DisplayedTimeInterval.StartTime > DateTimeRow.MaximumInterval.StartTime;
        }

        public void PanRight()
        {
            DateTimeRow.PanRight();
        }

        /// <summary>
        /// Panning right is allowed while the displayed end is earlier than the maximum end.
        /// </summary>
        public bool CanPanRight()
        {
            return IsVisible &&
                   DateTimeRow.DisplayedTimeInterval != null &&
                   DateTimeRow.MaximumInterval != null &&
                   DateTimeRow.DisplayedTimeInterval.EndTime < DateTimeRow.MaximumInterval.EndTime;
        }

        /// <summary>
        /// Switches DateTimeRow's zoom-area mode on or off. While it is on, a left-button drag
        /// captures the mouse and selects an area instead of moving the marker (see
        /// OnMouseLeftButtonDown and MouseMove_Event).
        /// </summary>
        public void ZoomArea(bool isChecked)
        {
            if (isChecked)
            {
                DateTimeRow.ZoomAreaChecked();
            }
            else
            {
                DateTimeRow.ZoomAreaUnchecked();
            }
        }

        /// <summary>
        /// Uses the same condition as CanZoomIn, because selecting an area is a form of zooming in.
        /// </summary>
        public bool CanZoomArea()
        {
            return IsVisible &&
                   DateTimeRow.DisplayedTimeInterval != null &&
                   DateTimeRow.MaximumInterval != null &&
                   DateTimeRow.DisplayedTimeInterval.Duration >
                   DateTimeRow.DisplayedTimeInterval.MinimumDuration;
        }

        public void InitControlMode(IList<CameraRecordingsDO> cameraRecordings,
            DateTimeIntervalDO newDateTimeInterval,
            DateTimeIntervalDO newDisplayInterval)
        {
            InControlMode = true;
            // Clears the current rows before the new ones are added. It also takes the shared
            // displayed interval if none is set yet.
            InitProperties();
            // When no interval is passed in, it is derived from the recordings. With no recordings
            // at all, it falls back to the current UTC day.
            newDateTimeInterval = newDateTimeInterval ?? GetDateTimeInterval(cameraRecordings);
            DateTimeRow.MaximumInterval = newDateTimeInterval;

            // DisplayedTimeInterval is changed in place rather than replaced, so the StartTime and
            // Duration listeners stay on the same object. With no requested display range, the
            // view resets to the full range only when the maximum interval differs from the
            // previous call; otherwise the user's current zoom is kept.
            if (newDisplayInterval == null && !newDateTimeInterval.IsSameAs(dateTimeInterval))
            {
                DisplayedTimeInterval.StartTime = newDateTimeInterval.StartTime;
                DisplayedTimeInterval.EndTime = newDateTimeInterval.EndTime;
            }
            else if (newDisplayInterval != null)
            {
                // Clamps the requested range into the maximum range. Example: maximum 08:00–18:00
                // and requested 06:00–10:00 give a displayed range of 08:00–10:00.
                DisplayedTimeInterval.StartTime =
                    newDisplayInterval.StartTime > newDateTimeInterval.StartTime
                        ? newDisplayInterval.StartTime
                        : newDateTimeInterval.StartTime;

                DisplayedTimeInterval.EndTime =
                    newDisplayInterval.EndTime < newDateTimeInterval.EndTime
                        ? newDisplayInterval.EndTime
                        : newDateTimeInterval.EndTime;
            }

            // Stored only after the comparison above, so the next call compares against this
            // call's interval.
            dateTimeInterval = newDateTimeInterval;
            // Rows are added after the displayed interval is final, because each row receives that
            // same interval object.
            AddCameraRecordings(cameraRecordings);
            MarkerDateTime = null;
        }

        public void EnsureDateTimeIsVisible(DateTime dateTime)
        {
            DateTimeRow.EnsureDateTimeIsVisible(dateTime);
        }

        /// <summary>
        /// Looks up the row whose camera id matches and hands its index to the view model.
        /// DataContext must implement ITimelineControlViewModel, or the cast throws.
        /// </summary>
        public void SelectCamera(int cameraId)
        {
            var index = CameraRecordings.IndexOf(
                cameraRecording => cameraRecording.Camera.Id.Value == cameraId);

            var viewModel = (ITimelineControlViewModel)DataContext;
            viewModel.SelectedIndex = index;
        }

        /// <summary>
        /// Checks only that some row is selected; the row's Recordings are not looked at.
        /// </summary>
        internal bool SelectedRowsHasRecordings()
        {
            return !(itemscontrol.SelectedIndex == -1);
        }

        /// <summary>
        /// With no row selected, every row in the items control is exported.
        /// </summary>
        internal void ExportRecordings()
        {
            if (itemscontrol.SelectedItems.Count == 0)
            {
                ExportAllRecordings();
            }
            else
            {
                ExportRecordings(itemscontrol.SelectedItems.Cast<CameraRecordingsDO>());
            }
        }

        /// <summary>
        /// A camera that is missing from its server's cache counts as not allowed, just like one
        /// whose privileges prevent export.
        /// </summary>
        private static bool IsExportAllowed(CameraId cameraId, ICameraCache cameraCache)
        {
            var camera = cameraCache.FindById(cameraId);
            return camera != null && !camera.UserPrivileges.IsExportPrevented;
        }

        private static void PlaybackMarkerTextVisibilityChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var timelineControl = (TimelineControl)d;
            timelineControl.DateTimeRow.currentTimeMarker.TextVisibility = (Visibility)e.NewValue;
        }

        /// <summary>
        /// Only the change from null to a value attaches listeners. AddTimeIntervalListeners also
        /// does nothing when listeners are already attached.
        /// </summary>
        private static void DisplayedTimeInterval_PropertyChanged(DependencyObject depObj, DependencyPropertyChangedEventArgs e)
        {
            var timelineControl = (TimelineControl)depObj;

            var oldValue = (DateTimeIntervalDO)e.OldValue;
            var newValue = (DateTimeIntervalDO)e.NewValue;

            if (oldValue == null && newValue != null)
            {
                timelineControl.AddTimeIntervalListeners();
            }
        }

        /// <summary>
        /// With no recordings anywhere, this returns the current UTC day: today's midnight up to
        /// the next midnight.
        /// </summary>
        private static DateTimeIntervalDO GetDateTimeInterval(IList<CameraRecordingsDO> cameraRecordings)
        {
            if (!cameraRecordings.Any(cameraRecording => cameraRecording.Recordings.Any()))
            {
                return new DateTimeIntervalDO { StartTime = DateTime.UtcNow.Date, EndTime = DateTime.UtcNow.Date.AddDays(1) };
            }

            // Camera rows with an empty Recordings collection are skipped.
            var earliestDateTime = cameraRecordings
                .Where(cameraRecording => cameraRecording.Recordings.Any())
                .Min(cameraRecording => cameraRecording.Recordings.Min(recording => recording.StartTime));

            // The latest EndTime over all rows that have recordings. Together with the earliest
            // start above, it spans every recording.
            var latestDateTime = cameraRecordings
                .Where(cameraRecording => cameraRecording.Recordings.Any())
                .Max(cameraRecording => cameraRecording.Recordings.Max(recording => recording.EndTime));

            return new DateTimeIntervalDO
            {
                StartTime = earliestDateTime,
                EndTime = latestDateTime
            };
        }

        private static void GetMinMaxFromRecordings(IList<CameraRecordingsDO> cameraRecordings,
            out DateTime minStart, out DateTime maxEnd)
        {
            // Callers must pass at least one row with recordings. RecordingInterval checks this
            // before calling, because Min would throw on an empty flattened array.
            Asserter.Requires(cameraRecordings.Any());

            // Flattens the recordings of all rows into one array, then takes the minimum StartTime
            // and maximum EndTime across it.
            var viewModelsAsArray = 
                cameraRecordings.SelectMany(cameraRecording => cameraRecording.Recordings).ToArray();

            minStart = viewModelsAsArray.Select(viewModel => viewModel.StartTime).Min();
            maxEnd = viewModelsAsArray.Select(viewModel => viewModel.EndTime).Max();
        }

        private void InitProperties()
        {
            // Takes the shared interval object from the selection marker service. Setting the
            // property also fires DisplayedTimeInterval_PropertyChanged, which attaches the
            // listeners.
            if (DisplayedTimeInterval == null)
            {
                DisplayedTimeInterval = selectionMarkerService.DisplayedTimeInterval;
            }

            if (CameraRecordings == null)
            {
                CameraRecordings = new ObservableCollection<CameraRecordingsDO>();
            }
            else
            {
                CameraRecordings.Clear();
            }
        }

        private void AddCameraRecordings(IEnumerable<CameraRecordingsDO> cameraRecordings)
        {
            if (cameraRecordings != null)
            {
                foreach (var cameraRecording in cameraRecordings)
                {
                    // Every row gets the same DisplayedTimeInterval instance, so all rows zoom and
                    // pan together with the ruler.
                    cameraRecording.DisplayedTimeInterval = DisplayedTimeInterval;
                    CameraRecordings.Add(cameraRecording);
                }
            }
        }

        private void ItemsControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Copies the service's start and end into the current interval. Removing and then
            // adding the listeners keeps a repeated Loaded event from attaching a second pair of
            // handlers. Redraw then lays out the rows for that range.
            if (DisplayedTimeInterval == null)
            {
                DisplayedTimeInterval = selectionMarkerService.DisplayedTimeInterval;
            }

            DisplayedTimeInterval.StartTime = selectionMarkerService.DisplayedTimeInterval.StartTime;
            DisplayedTimeInterval.EndTime = selectionMarkerService.DisplayedTimeInterval.EndTime;

            RemoveTimeIntervalListeners();
            AddTimeIntervalListeners();

            Redraw();
        }

        /// <summary>
        /// Detaches the listeners, so the interval object holds no handlers pointing to this
        /// control while it is unloaded.
        /// </summary>
        private void ItemsControl_Unloaded(object sender, RoutedEventArgs e)
        {
            RemoveTimeIntervalListeners();
        }

        /// <summary>
        /// Watches StartTime and Duration on the current interval instance; a change to either one
        /// calls Redraw. The null check on the descriptors stops a second attachment.
        /// </summary>
        private void AddTimeIntervalListeners()
        {
            if (DisplayedTimeInterval != null &&
                startDescriptor == null &&
                durationDescriptor == null)
            {
                startDescriptor = DependencyPropertyDescriptor.FromProperty(
                    DateTimeIntervalDO.StartTimeProperty, typeof(DateTimeIntervalDO));
                startDescriptor.AddValueChanged(DisplayedTimeInterval, TimeIntervalChanged);

                durationDescriptor = DependencyPropertyDescriptor.FromProperty(
                    DateTimeIntervalDO.DurationProperty, typeof(DateTimeIntervalDO));
                durationDescriptor.AddValueChanged(DisplayedTimeInterval, TimeIntervalChanged);
            }
        }

        private void RemoveTimeIntervalListeners()
        {
            // Does nothing unless both descriptors are set. After detaching, it clears them so a
            // later AddTimeIntervalListeners can attach again.
            if (startDescriptor == null || durationDescriptor == null)
            {
                return;
            }

            startDescriptor.RemoveValueChanged(DisplayedTimeInterval, TimeIntervalChanged);
            durationDescriptor.RemoveValueChanged(DisplayedTimeInterval, TimeIntervalChanged);

            startDescriptor = null;
            durationDescriptor = null;
        }

        private void TimeIntervalChanged(object sender, EventArgs e)
        {
            Redraw();
        }

        /// <summary>
        /// Finds every RecordingsLayout below the items control, not counting the control itself,
        /// and invalidates its measure so the recording bars are laid out again for the new
        /// interval. The ruler only needs its arrange invalidated.
        /// </summary>
        private void Redraw()
        {
            var dependencyObjects = new List<DependencyObject>();

            DataBindingHelper.FindAllChildrenOfType(
                itemscontrol,
                dependencyObjects,
                rootIncluded: false,
                searchType: typeof(RecordingsLayout));

            foreach (var dependencyObject in dependencyObjects)
            {
                var recordingsLayout = (RecordingsLayout)dependencyObject;
                recordingsLayout.InvalidateMeasure();
            }

            DateTimeRow.InvalidateArrange();
        }

        /// <summary>
        /// Presses inside a camera name are ignored, so they never move the marker. In normal mode,
        /// MarkerChangeStart is raised before DateTimeRow handles the press. In zoom-area mode the
        /// mouse is captured instead, so a drag keeps reporting even outside the control.
        /// </summary>
        private void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton != MouseButtonState.Pressed)
            {
                return;
            }

            CameraNameControl cameraCameraNameControl =
                      DataBindingHelper.FindVisualParent<CameraNameControl>((UIElement)e.OriginalSource);
            if (cameraCameraNameControl != null)
            {
                return;
            }

            if (!DateTimeRow.IsZoomingArea)
            {
                MarkerChangeStart(this, new RoutedEventArgs());
            }
            else if (DateTimeRow.IsZoomingArea)
            {
                CaptureMouse();
            }

            DateTimeRow.PerformMouseDown(e);
        }

        /// <summary>
        /// Mouse moves are passed on only in zoom-area mode.
        /// </summary>
        private void Timeline_MouseMove(object sender, MouseEventArgs e)
        {
            if (DateTimeRow.IsZoomingArea)
            {
                MouseMove_Event(sender, e);
            }
        }

        /// <summary>
        /// Moves without the left button pressed are ignored. In zoom-area mode the drag rectangle
        /// is updated and the mouse stays captured. Otherwise, unless the move is over a Thumb, it
        /// is handled as a new press so the marker follows the drag. Requery refreshes CanZoomIn
        /// and the other Can methods.
        /// </summary>
        private void MouseMove_Event(object sender, MouseEventArgs e)
        {
            if (e.LeftButton != MouseButtonState.Pressed)
            {
                return;
            }

            if (DateTimeRow.IsZoomingArea)
            {
                DateTimeRow.MouseMove_Event(sender, e);
                CaptureMouse();
            }
            else if (!(e.OriginalSource is Thumb))
            {
                DateTimeRow.PerformMouseDown(e);
            }

            CommandManager.InvalidateRequerySuggested();
        }

        private void OnMouseLeftButtonUp(object sender, MouseEventArgs e)
        {
            // DateTimeRow finishes the gesture first, so MarkerDateTime holds its final value.
            // MarkerChangeEnd then reports DateTimeRow.OldValue as the old value and the marker as
            // the new one. OldValue is reset to MinValue for the next gesture.
            DateTimeRow.MouseLeftButtonUp_Event(sender, e);

            if (!DateTimeRow.IsZoomingArea)
            {
                if (MarkerDateTime.HasValue)
                {
                    MarkerChangeEnd(this, new RoutedPropertyChangedEventArgs<DateTime>(DateTimeRow.OldValue, (DateTime)MarkerDateTime));
                }
                DateTimeRow.OldValue = DateTime.MinValue;
            }

            // The cursor is reset and mouse capture released in every mode, including the end of a
            // zoom-area drag.
            Cursor = Cursors.Arrow;
            ReleaseMouseCapture();
        }

        /// <summary>
        /// Only a left double-click counts. Each RecordingControl is hit-tested at the click point.
        /// The first one hit raises RecordingDoubleClicked, with that control as sender, and logs
        /// its start and stop times in local time; then the loop stops.
        /// </summary>
        private void OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton != MouseButton.Left)
            {
                return;
            }

            foreach (var recordingControl in this.GetChildren<RecordingControl>())
            {
                var point = e.GetPosition(recordingControl);
                var clickedRecord = VisualTreeHelper.HitTest(recordingControl, point);

                if (clickedRecord == null)
                {
                    continue;
                }

                var recordingViewModel = (RecordingViewModel)recordingControl.DataContext;
                RecordingDoubleClicked?.Invoke(recordingControl, new RecordingEventArgs(recordingViewModel, recordingViewModel.StartTime));

                var cameraName = recordingViewModel.Camera.Name;
                var startTime = recordingViewModel.Recording.StartTime.ToLocalTime();
                var stopTime = recordingViewModel.Recording.StopTime.ToLocalTime();

                Log.Info("ControlEvent - Recording double clicked on {0}, Start time: {1}, End time: {2}", cameraName, startTime, stopTime);

                return;
            }
        }

        /// <summary>
        /// Hands a view dropped on the timeline to the view model's DropCommand as the
        /// DropCommandParameters it expects: a camera is added to the search, another view is navigated to.
        /// </summary>
        private void OnDrop(object sender, DragEventArgs e)
        {
            var viewModel = DataContext as TimelineControlViewModel;
            if (viewModel == null || !(e.Data.GetData(typeof(ViewDropData)) is ViewDropData viewDropData))
            {
                return;
            }

            // Whether Control is held at the moment of the drop is passed to the command. The drop
            // counts as handled only when the command actually runs.
            var parameters = new DropCommandParameters(viewDropData, e.GetPosition(this), Keyboard.Modifiers.HasFlag(ModifierKeys.Control));
            if (viewModel.DropCommand.CanExecute(parameters))
            {
                viewModel.DropCommand.Execute(parameters);
                e.Handled = true;
            }
        }

        /// <summary>
        /// A right-button release is handled as a complete left click at that point: press and
        /// release run back to back. The marker moves there and the same start and end events are
        /// raised, unless the release is inside a camera name.
        /// </summary>
        private void OnPreviewMouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            var elementReference = e.OriginalSource as UIElement;
            if (elementReference == null)
            {
                return;
            }

            CameraNameControl cameraCameraNameControl =
                  DataBindingHelper.FindVisualParent<CameraNameControl>(elementReference);
            if (cameraCameraNameControl != null)
            {
                return;
            }
            
            if (!DateTimeRow.IsZoomingArea)
            {
                MarkerChangeStart(this, new RoutedEventArgs());
            }

            DateTimeRow.PerformMouseDown(e);
            DateTimeRow.MouseLeftButtonUp_Event(sender, e);

            if (!DateTimeRow.IsZoomingArea)
            {
                if (MarkerDateTime.HasValue)
                {
                    MarkerChangeEnd(this, new RoutedPropertyChangedEventArgs<DateTime>(DateTimeRow.OldValue, MarkerDateTime.Value));
                }
                DateTimeRow.OldValue = DateTime.MinValue;
            }
        }

        /// <summary>
        /// The wheel is handled only in control mode. Shift pans by Delta/110, so one standard
        /// 120-unit notch passes about 1.09 to Pan, limited to the maximum interval. No modifier or
        /// Control zooms in or out by the wheel's direction. Any other modifier combination leaves
        /// the event unhandled.
        /// </summary>
        private void Itemscontrol_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (!InControlMode)
            {
                return;
            }

            if (Keyboard.Modifiers == ModifierKeys.Shift)
            {
                Log.Info("ControlEvent - MouseWheel pan");
                DisplayedTimeInterval.Pan(e.Delta / 110d, DateTimeRow.MaximumInterval);
                e.Handled = true;
            }
            else if ((Keyboard.Modifiers == ModifierKeys.None || Keyboard.Modifiers == ModifierKeys.Control))
            {
                Log.Info("ControlEvent - MouseWheel zoom");

                if (e.Delta > 0)
                {
                    ZoomIn();
                }
                else
                {
                    ZoomOut();
                }

                e.Handled = true;
            }

            CommandManager.InvalidateRequerySuggested();
        }

        /// <summary>
        /// Raises the row's event again from the timeline, so subscribers see this control as the
        /// sender.
        /// </summary>
        private void CameraRowControl_RecordingDoubleClicked(object sender, RecordingEventArgs e)
        {
            RecordingDoubleClicked(this, e);
        }

        private void CameraRowControl_PlayRecordingClicked(object sender, RecordingEventArgs e)
        {
            PlayRecordingClicked(this, e);
        }

        /// <summary>
        /// Builds a one-row, one-recording set for the clicked recording, with an interval from the
        /// event's start time to the recording's end. ExportRecordings still picks recordings by
        /// the selected interval or the marker, not by this interval.
        /// </summary>
        private void CameraRowControl_ExportRecordingClicked(object sender, RecordingEventArgs e)
        {
            var dateTimeInterval =
                new DateTimeIntervalDO { StartTime = e.StartTime, EndTime = e.Recording.EndTime };

            var cameraRecordings = new CameraRecordingsDO
            {
                Camera = e.Recording.Camera,
                DisplayedTimeInterval = dateTimeInterval,
                Recordings = new ObservableCollection<RecordingViewModel>(new List<RecordingViewModel> { e.Recording })
            };

            ExportRecordings(new List<CameraRecordingsDO> { cameraRecordings });
        }

        private void ExportAllRecordings()
        {
            ExportRecordings(itemscontrol.Items.Cast<CameraRecordingsDO>());
        }

        /// <summary>
        /// A selected interval takes precedence over the marker. When it is 100 ms or shorter,
        /// nothing is collected and the marker is not used. Example: a 50 ms selection shows the
        /// "no recordings selected" message.
        /// </summary>
        private void ExportRecordings(IEnumerable<CameraRecordingsDO> recordings)
        {
            var cacheService = ServiceLocator.Get<ICacheService>();

            var toExport = new ObservableCollection<RecordingViewModel>();
            var interval = selectionMarkerService.SelectedInterval;
            var recordingPrevented = false;

            if (interval != null)
            {
                if (interval.Duration > TimeSpan.FromMilliseconds(100d))
                {
                    // Converts the service's interval to UTC in place, so the shared
                    // SelectedInterval object itself is modified.
                    interval.StartTime = interval.StartTime.ToUniversalTime();
                    interval.EndTime = interval.EndTime.ToUniversalTime();
                    var recordingsInIntervall = recordings.GetRecordingsByInterval(interval);

                    foreach (var recording in recordingsInIntervall)
                    {
                        // Set as soon as any recording is found. If toExport then stays empty,
                        // every recording found was blocked, and the ExportNotAllowed message is
                        // shown.
                        recordingPrevented = true;
                        // The camera cache is looked up per recording, on that recording's server,
                        // so one export can cover several servers.
                        var cameraCache = cacheService.GetCache<ICameraCache>(recording.Camera.ServerId);
                        var cameraId = new CameraId(recording.Camera.Id, recording.Camera.ServerId);
                        if (IsExportAllowed(cameraId, cameraCache))
                        {
                            toExport.Add(recording);
                        }
                    }
                }
            }
            else if (MarkerDateTime.HasValue)
            {
                var recordingsAtMarker = recordings.GetRecordingsByDateTime(MarkerDateTime.Value);
                foreach (var recording in recordingsAtMarker)
                {
                    recordingPrevented = true;
                    var cameraCache = cacheService.GetCache<ICameraCache>(recording.Camera.ServerId);
                    var cameraId = new CameraId(recording.Camera.Id, recording.Camera.ServerId);
                    if (IsExportAllowed(cameraId, cameraCache))
                    {
                        toExport.Add(recording);
                    }
                }
            }

            if (toExport.Count == 0)
            {
                // The NoRecordingsSelected text stores line breaks as a literal backslash-n, which
                // is turned into real newlines here.
                var noRecordingsSelected = recordingPrevented ? Properties.Resources.ExportNotAllowed : Properties.Resources.NoRecordingsSelected.Replace("\\n", "\n");
                viewService.ShowMessageBox(
                    System.Windows.Application.Current.MainWindow,
                    noRecordingsSelected,
                    Properties.Resources.Export,
                    MessageBoxButton.OK,
                    MessageBoxImage.Information);
            }
            else
            {
                Log.Info("Export called on {0} recordings", toExport.Count);
                // The dialog's owner is the window that contains this control, and the currently
                // selected server id is passed along.
                ExportDialog.ShowExportDialog(Window.GetWindow(this), toExport, serverSelectionService.SelectedServerId);
            }
        }

        private void OnAddRemoveCamerasPopupOpened(object sender, EventArgs e)
        {
            // Moving focus is queued on the dispatcher so it runs after the Opened handler
            // returns. Focus then moves to the next focusable element inside the popup's content.
            Dispatcher.BeginInvoke(new Action(() =>
                                                {
                                                    var p = (Popup)sender;
                                                    p.Child.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                                                }), System.Windows.Threading.DispatcherPriority.Normal);
        }

        /// <summary>
        /// A separate scroll bar drives the vertical offset of the rows' scroll viewer.
        /// </summary>
        private void VerticalScrollBar_OnScroll(object sender, ScrollEventArgs e)
        {
            ScrollViewer.ScrollToVerticalOffset(e.NewValue);
        }
    }
}
