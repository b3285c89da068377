/*
 * Draws a scrolling step line that shows whether an event is active. Each level change inserts new
 * line segments at the front of a path figure and animates each new point to the right, so the
 * history drifts across the control and old segments drop off the far end. Active and inactive are
 * drawn at fixed Y levels, and the first segment's Y is the current level. A one-shot hysteresis
 * timer can delay going inactive, and a new active report cancels that timer.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace Client.Configuration.Rules.RuleHandling.UI.Triggers.Private.DeviceEvent
{
    public partial class HighLowActivityControl : UserControl
    {
        /// <summary>
        /// Sets how far, in path units, every animated point travels; ReportChangedEvent also uses
        /// it as the X of its baseline segment.
        /// </summary>
        private const int MaxAnimationDistance = 2000;

        private const int ActivePosition = -15;

        private const int InactivePosition = 15;

        private readonly object syncRoot = new object();

        private Timer hysteresisTimer;

        public HighLowActivityControl()
        {
            InitializeComponent();
        }

        public bool IsActive
        {
            get { return PreviousSegmentY == ActivePosition; }
        }

        private double PreviousSegmentY
        {
            // Segments are inserted at index 0, so the first segment is the newest and holds the
            // current level.
            get { return ((LineSegment)PathFigure.Segments.First()).Point.Y; }
        }

        public void ReportEventActive()
        {
            DisposeTimer();
            SetActive();
        }

        public void ReportEventInactive(TimeSpan hysteresis)
        {
            // A positive hysteresis starts a one-shot timer with no period that replaces any
            // pending one; zero or a negative value switches to inactive at once.
            if (hysteresis.TotalMilliseconds > 0)
            {
                DisposeTimer();
                hysteresisTimer = new Timer(HysteresisEnded, null, (int)hysteresis.TotalMilliseconds, Timeout.Infinite);
            }
            else
            {
                SetInactive();
            }
        }

        public void ReportChangedEvent()
        {
            // Drops the whole drawn history and restarts from a single unanimated segment at Y 0,
            // then steps to the inactive level.
            PathFigure.Segments.Clear();
            PathFigure.Segments.Insert(0, new LineSegment(new Point(MaxAnimationDistance, 0), isStroked: true));

            SetInactive();
        }

        /// <summary>
        /// Callback that is being called when the hysteresis timer elapses.
        /// </summary>
        /// <param name="state">Unused state object passed by the timer.</param>
        private void HysteresisEnded(object state)
        {
            // The timer fires on a thread-pool thread, so the path change is sent to the control's
            // dispatcher.
            Dispatcher.BeginInvoke(new ThreadStart(SetInactive));
        }

        private void DisposeTimer()
        {
            lock (this.syncRoot)
            {
                if (this.hysteresisTimer != null)
                {
                    this.hysteresisTimer.Dispose();
                    this.hysteresisTimer = null;
                }
            }
        }

        private void SetActive()
        {
            // Two segments form a vertical step at X 0: the first at the old level, the second at
            // the new one.
            AddLineSegment(new LineSegment(new Point(0, PreviousSegmentY), isStroked: true));

            var point = new Point(0, ActivePosition);
            AddLineSegment(new LineSegment(point, isStroked: true));

            PathFigure.StartPoint = point;
        }

        private void SetInactive()
        {
            // Clears the timer whether this call comes from the timer or from a direct report.
            DisposeTimer();
            AddLineSegment(new LineSegment(new Point(0, PreviousSegmentY), isStroked: true));

            var point = new Point(0, InactivePosition);
            AddLineSegment(new LineSegment(point, isStroked: true));

            PathFigure.StartPoint = point;
        }

        private void AddLineSegment(LineSegment lineSegment)
        {
            PathFigure.Segments.Insert(0, lineSegment);

            // 2000 / 50 * 1000 = 40000 ms, so every point moves at 50 units per second.
            var duration = TimeSpan.FromMilliseconds(MaxAnimationDistance / 50.0 * 1000);
            var animation = new PointAnimation(new Point(MaxAnimationDistance, lineSegment.Point.Y), duration);
            animation.Completed += (sender, e) =>
            {
                // Removes the last segment in the collection rather than this one. The check skips
                // the removal when ReportChangedEvent has already cleared this segment away.
                if (PathFigure.Segments.Contains(lineSegment))
                {
                    PathFigure.Segments.Remove(PathFigure.Segments.Last());
                }
            };
            lineSegment.BeginAnimation(LineSegment.PointProperty, animation);
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Places the line at mid-height across the full width once layout has set the actual
            // sizes.
            PathFigure.StartPoint = new Point(0, Path.ActualHeight / 2);
            LastLineSegment.Point = new Point(Path.ActualWidth, Path.ActualHeight / 2);
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            DisposeTimer();
        }
    }
}
