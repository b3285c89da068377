/*
 * Detects double taps by comparing each tap with the previous one seen by the same instance. It is
 * a double tap when both are less than 40 units apart and the gap is shorter than the system
 * double-click time.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;

namespace Client.LiveView.Views.UI
{
    public class TouchHelper
    {
        private const int AllowedTapsDistance = 40;
        /// <summary>
        /// The double-click time in milliseconds.
        /// </summary>
        private static readonly double DoubleTapTime = SystemInformation.DoubleClickTime;

        private readonly Stopwatch touchStopwatch = new Stopwatch();
        /// <summary>
        /// Starts at (0,0), so the first tap's distance is measured from the origin.
        /// </summary>
        private Point lastTapLocation;

        public bool IsDoubleTap(IInputElement element, TouchEventArgs e)
        {
            var position = e.GetTouchPoint(element).Position;
            var isSameLocation = GetDistanceBetweenPoints(position, this.lastTapLocation) < AllowedTapsDistance;
            this.lastTapLocation = position;
            var elapsed = this.touchStopwatch.Elapsed;
            this.touchStopwatch.Restart();
            // The stopwatch is unstarted before the first tap, so elapsed is zero then and the
            // first tap never counts.
            var isInTime = elapsed != TimeSpan.Zero && elapsed < TimeSpan.FromMilliseconds(DoubleTapTime);
            return isSameLocation && isInTime;
        }

        private static double GetDistanceBetweenPoints(Point p, Point q)
        {
            double a = p.X - q.X;
            double b = p.Y - q.Y;
            // For taps at (0,0) and (30,30) this gives about 42.4, so they count as different
            // places.
            return Math.Sqrt(a * a + b * b);
        }
    }
}
