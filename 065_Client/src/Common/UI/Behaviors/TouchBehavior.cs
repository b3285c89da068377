namespace Client.Common.UI.Behaviors
{
    using System;
    using System.Diagnostics;
    using System.Windows;
    using System.Windows.Forms;
    using System.Windows.Input;
    using Telvonex.UI.Mvvm;

    /// <summary>
    ///     Behavior for providing a double tap interaction
    /// </summary>
    public class TouchBehavior : BehaviorBase<FrameworkElement>
    {
        // DoubleTap uses the system double click time to determine what to do
        // Windows Double Click Time is the time allows between two clicks of the left mouse button for the system to recognize a double-click.
        // This timeout is used to determine when a double tap is needed.
        private static readonly double DoubleTapTime = SystemInformation.DoubleClickTime;
        /// <summary>
        /// Two touch points closer than this many device-independent units count as the same area,
        /// so a tap at (10,10) then (30,40) is 36 apart and qualifies.
        /// </summary>
        private const int AllowedTapsDistance = 40;
        /// <summary>
        /// Measured in seconds; a touch held longer than one second before lifting raises
        /// TouchDownAndHold.
        /// </summary>
        private const int TouchHoldTime = 1;

        /// <summary>
        /// Restarted on every touch down, so it measures both the gap between taps and how long the
        /// current touch is held.
        /// </summary>
        private readonly Stopwatch touchStopwatch = new Stopwatch();
        private Point lastTapLocation;

        /// <summary>
        ///     Gets raised when a double tap occurs
        /// </summary>
        public event EventHandler<TouchEventArgs> DoubleTouchDown;

        /// <summary>
        /// Gets raised when the user presses and holds on the associated object. This event mimics the mouse event that gets raised on Right Click
        /// </summary>
        public event EventHandler<TouchEventArgs> TouchDownAndHold;

        /// <summary>
        /// Initializes the touch behavior when it is attached to an element.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();

            AssociatedObject.TouchDown += OnTouchDown;
            AssociatedObject.TouchUp += OnTouchUp;
            // Only subscribers already attached at this point turn off the system press-and-hold
            // gesture; handlers added later leave it on.
            if (this.TouchDownAndHold != null)
            {
                AssociatedObject.SetValue(Stylus.IsPressAndHoldEnabledProperty, false);
            }

            // Empty handlers let the events be raised without a null check; they are added after
            // the check above so they do not count as subscribers.
            DoubleTouchDown += delegate { };
            TouchDownAndHold += delegate { };
        }

        /// <summary>
        /// Removes event handlers when the behavior is detached from the element.
        /// </summary>
        protected override void Uninitialize()
        {
            base.Uninitialize();

            AssociatedObject.TouchDown -= OnTouchDown;
            AssociatedObject.TouchUp -= OnTouchUp;
        }

        private void OnTouchDown(object sender, TouchEventArgs e)
        {
            // Checked before the restart so the elapsed time is the gap since the previous touch
            // down.
            bool isDoubleTap = IsDoubleTap(AssociatedObject, e);
            this.touchStopwatch.Restart();
            if (isDoubleTap)
            {
                this.DoubleTouchDown(AssociatedObject, e);
            }
        }

        private void OnTouchUp(object sender, TouchEventArgs e)
        {
            // Elapsed counts from the last touch down, so this is the hold time of the current
            // touch.
            if (this.touchStopwatch.Elapsed > TimeSpan.FromSeconds(TouchHoldTime))
            {
                this.TouchDownAndHold(AssociatedObject, e);
            }
        }

        private bool IsDoubleTap(FrameworkElement element, TouchEventArgs e)
        {
            Point tapPoint = e.GetTouchPoint(element).Position;
            // On the very first tap the last location is the origin, so a first tap near the top
            // left corner can still count as nearby.
            bool sameArea = GetDistanceBetweenPoints(tapPoint, this.lastTapLocation) < AllowedTapsDistance;
            this.lastTapLocation = tapPoint;

            // The stopwatch is stopped with zero elapsed until the first touch, so that case fails
            // only on distance, not time.
            bool isDoubleTap = this.touchStopwatch.Elapsed < TimeSpan.FromMilliseconds(DoubleTapTime);

            return sameArea && isDoubleTap;
        }

        private static double GetDistanceBetweenPoints(Point p, Point q)
        {
            double a = p.X - q.X;
            double b = p.Y - q.Y;

            return Math.Sqrt((a * a) + (b * b));
        }
    }
}
