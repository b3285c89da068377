/*
 * Code-behind for a timeline marker control. It exposes bindable ShowMarker, TextVisibility and
 * DateTime values and positions its line and marker elements at a given x offset. Its zoom in and
 * zoom out commands find the enclosing TimelineControl among its ancestors and call it. It also
 * hides its zoom panel while the left mouse button is held or the parent playback is running.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Client.Recording.WorkspaceRecordings.Playback;

namespace Client.Recording.WorkspaceRecordings.Timeline.Private
{
    using Common.UI.UIHelpers;

    /// <summary>
    /// Interaction logic for LineTextBoxControl.xaml.
    /// </summary>
    public partial class LineTextBoxControl : UserControl
    {
        /// <summary>
        /// Registered without metadata, so the defaults are false, Visibility.Visible and null.
        /// </summary>
        public static readonly DependencyProperty ShowMarkerProperty = DependencyProperty.Register("ShowMarker", typeof(bool), typeof(LineTextBoxControl));

        public static readonly DependencyProperty TextVisibilityProperty = DependencyProperty.Register("TextVisibility", typeof(Visibility), typeof(LineTextBoxControl));

        public static readonly DependencyProperty DateTimeProperty = DependencyProperty.Register("DateTime", typeof(DateTime?), typeof(LineTextBoxControl));

        /// <summary>
        /// The handlers below decide whether these commands are available and run them against the
        /// enclosing TimelineControl.
        /// </summary>
        public static readonly RoutedCommand ZoomInCommand = new RoutedCommand();

        public static readonly RoutedCommand ZoomOutCommand = new RoutedCommand();

        public LineTextBoxControl()
        {
            this.InitializeComponent();
        }

        public bool ShowMarker
        {
            get
            {
                return (bool)this.GetValue(ShowMarkerProperty);
            }

            set
            {
                this.SetValue(ShowMarkerProperty, value);
            }
        }

        public Visibility TextVisibility
        {
            get
            {
                return (Visibility)this.GetValue(TextVisibilityProperty);
            }

            set
            {
                this.SetValue(TextVisibilityProperty, value);
            }
        }

        public DateTime? DateTime
        {
            get
            {
                return (DateTime?)this.GetValue(DateTimeProperty);
            }

            set
            {
                this.SetValue(DateTimeProperty, value);
            }
        }

        /// <summary>
        /// Centres LineMarker on point and stretches it from y = 19 down to height, then centres
        /// Marker 1 px further right. It reads ActualWidth, so both elements must have been laid
        /// out. For example, point 300, width 2 and height 200 give left 299, top 19 and length
        /// 181.
        /// </summary>
        internal void CalculateValues(double point, double height)
        {
            this.LineMarker.SetValue(Canvas.LeftProperty, point - (this.LineMarker.ActualWidth / 2));
            this.LineMarker.SetValue(Canvas.TopProperty, 19.0);
            this.LineMarker.Height = height - 19;

            this.Marker.SetValue(Canvas.LeftProperty, point - (this.Marker.ActualWidth / 2) + 1);
        }

        private void CanExecuteTimelineZoomIn(object sender, CanExecuteRoutedEventArgs e)
        {
            var parentTimeline = DataBindingHelper.FindParent<TimelineControl>(this);
            // Reporting false when there is no TimelineControl ancestor lets WPF command sources
            // disable the command.
            e.CanExecute = parentTimeline != null && parentTimeline.CanZoomIn();
        }

        private void ExecuteTimelineZoomIn(object sender, ExecutedRoutedEventArgs e)
        {
            var parentTimeline = DataBindingHelper.FindParent<TimelineControl>(this);
            parentTimeline.ZoomIn();
        }

        private void CanExecuteTimelineZoomOut(object sender, CanExecuteRoutedEventArgs e)
        {
            var parentTimeline = DataBindingHelper.FindParent<TimelineControl>(this);
            e.CanExecute = parentTimeline != null && parentTimeline.CanZoomOut();
        }

        private void ExecuteTimelineZoomOut(object sender, ExecutedRoutedEventArgs e)
        {
            var parentTimeline = DataBindingHelper.FindParent<TimelineControl>(this);
            parentTimeline.ZoomOut();
        }

        private void ZoomPanel_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Marking the left-button press as handled stops it from bubbling up to ancestor
            // elements.
            e.Handled = true;
        }

        private void OnMarkerMoved(object sender, MouseEventArgs e)
        {
            // Expects a PlaybackControl ancestor. Opacity 0 hides the zoom panel while dragging or
            // during playback, but unlike collapsing it keeps the panel in layout and
            // hit-testable.
            var parenPlaybackControl = DataBindingHelper.FindParent<PlaybackControl>(this);

            if (e.LeftButton == MouseButtonState.Pressed || parenPlaybackControl.IsPlaying)
            {
                this.ZoomPanel.Opacity = 0;
            }
            else
            {
                this.ZoomPanel.Opacity = 1;
            }
        }
    }
}
