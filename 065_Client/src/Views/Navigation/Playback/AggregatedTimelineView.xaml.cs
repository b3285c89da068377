/*
 * A WPF user control that publishes two heights as dependency properties: its content's natural
 * height, and the rendered height of PlaybackControlView. The content is measured with unbounded
 * vertical space, so DesiredHeight is how tall the content wants to be rather than what the parent
 * allots. The measurement is repeated on every measure pass, in OnLoaded, and after visibility
 * changes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace Client.Views.Navigation.Playback
{
    public partial class AggregatedTimelineView : UserControl
    {
        private static readonly DependencyProperty DesiredHeightProperty = DependencyProperty.Register("DesiredHeight", typeof(double), typeof(AggregatedTimelineView));
        private static readonly DependencyProperty MediaControlHeightProperty = DependencyProperty.Register("MediaControlHeight", typeof(double), typeof(AggregatedTimelineView));

        public AggregatedTimelineView()
        {
            InitializeComponent();
        }

        public double DesiredHeight
        {
            get { return (double)GetValue(DesiredHeightProperty); }
            set { SetValue(DesiredHeightProperty, value); }
        }

        public double MediaControlHeight
        {
            get { return (double)GetValue(MediaControlHeightProperty); }
            set { SetValue(MediaControlHeightProperty, value); }
        }

        protected override Size MeasureOverride(Size constraint)
        {
            // Measures once with infinite height to capture the unconstrained content height, then
            // measures again with the real constraint so the size returned to layout still
            // respects the parent.
            Size s = base.MeasureOverride(new Size(constraint.Width, double.PositiveInfinity));
            DesiredHeight = s.Height;
            return base.MeasureOverride(constraint);
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            Size s = base.MeasureOverride(new Size(0.0, double.PositiveInfinity));
            DesiredHeight = s.Height;
            MediaControlHeight = PlaybackControlView.ActualHeight;
        }

        private void OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Deferred to ContextIdle priority so the measurement and ActualHeight read run after
            // the visibility change has been laid out.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                Size s = base.MeasureOverride(new Size(0, double.PositiveInfinity));
                DesiredHeight = s.Height;
                MediaControlHeight = PlaybackControlView.ActualHeight;
            }), DispatcherPriority.ContextIdle);
        }
    }
}
