/*
 * Publishes two heights as dependency properties. DesiredHeight is the height its content would
 * take with no height limit. MediaControlHeight is the rendered height of PlaybackControlView.
 * Both are refreshed on load and after visibility changes, and DesiredHeight is also refreshed on
 * every measure pass. Two kinds of measuring errors are logged instead of thrown.
 */
#nullable enable
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Telvonex.Core.Logging;

namespace Client.Views.Tab.Playback;

public partial class AggregatedTimelineView : UserControl
{
    public AggregatedTimelineView()
    {
        InitializeComponent();
    }

    private static readonly DependencyProperty DesiredHeightProperty = DependencyProperty.Register(
        nameof(DesiredHeight), typeof(double), typeof(AggregatedTimelineView));

    public double DesiredHeight
    {
        get { return (double)GetValue(DesiredHeightProperty); }
        set { SetValue(DesiredHeightProperty, value); }
    }

    private static readonly DependencyProperty MediaControlHeightProperty = DependencyProperty.Register(
        nameof(MediaControlHeight), typeof(double), typeof(AggregatedTimelineView));

    public double MediaControlHeight
    {
        get { return (double)GetValue(MediaControlHeightProperty); }
        set { SetValue(MediaControlHeightProperty, value); }
    }

    protected override Size MeasureOverride(Size constraint)
    {
        try {
            // Measuring with infinite height lets the content report its full natural height. That
            // height is stored before the real measure with the given constraint is returned.
            var desiredSize = base.MeasureOverride(new Size(constraint.Width, double.PositiveInfinity));
            DesiredHeight = desiredSize.Height;

            return base.MeasureOverride(constraint);
        } catch (NullReferenceException nullReferenceException) {
            Log.Warn($"Measure override failed: {nullReferenceException}");
            // On a caught failure the layout receives Size.Empty; if the second measure threw,
            // DesiredHeight has already been updated.
            return Size.Empty;
        } catch (ArgumentOutOfRangeException argumentOutOfRangeException) {
            Log.Warn($"Measure override failed: {argumentOutOfRangeException}");
            return Size.Empty;
        }
    }

    private void OnLoaded(object sender, RoutedEventArgs e)
    {
        var desiredSize = new Size(0, 0);
        try {
            // Measures with width 0 and unbounded height; if this throws, desiredSize keeps its 0
            // height.
            desiredSize = base.MeasureOverride(new Size(0, double.PositiveInfinity));
        } catch (NullReferenceException nullReferenceException) {
            Log.Warn($"Measure override failed: {nullReferenceException}");
        } catch (ArgumentOutOfRangeException argumentOutOfRangeException) {
            Log.Warn($"Measure override failed: {argumentOutOfRangeException}");
        }

        DesiredHeight = desiredSize.Height;
        MediaControlHeight = PlaybackControlView.ActualHeight;
    }

    private void OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        // Queued at ContextIdle so it runs after pending layout and rendering, when ActualHeight
        // reflects the new visibility.
        Dispatcher.BeginInvoke(() => {
                Size desiredSize = Size.Empty;
                try {
                    desiredSize = base.MeasureOverride(new Size(0, double.PositiveInfinity));
                } catch (NullReferenceException nullReferenceException) {
                    Log.Warn($"Measure override failed: {nullReferenceException}");
                } catch (ArgumentOutOfRangeException argumentOutOfRangeException) {
                    Log.Warn($"Measure override failed: {argumentOutOfRangeException}");
                }
                // Unlike OnLoaded, a failed measure here leaves Size.Empty, whose Height is
                // negative infinity.
                DesiredHeight = desiredSize.Height;
                MediaControlHeight = PlaybackControlView.ActualHeight;
            }, DispatcherPriority.ContextIdle
        );
    }
}
