/*
 * Animates diamond pulses drifting across a canvas, with optional hysteresis. AddPulse draws only
 * when no hysteresis timer is pending and restarts the timer on every call, so a steady stream of
 * calls yields one pulse. The timer callback and unloading release the timer under a shared lock.
 */
using Telvonex.UI.Mvvm.ConcurrentCollection;
using System;
using System.Collections.Generic;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows;
using System.Windows.Controls;
using System.Threading;

namespace Client.Configuration.Rules.RuleHandling.UI.Triggers.Private.DeviceEvent
{
    public partial class PulseActivityControl : UserControl
    {
        private readonly object syncRoot = new();
        private Timer? hysteresisTimer;

        public PulseActivityControl()
        {
            InitializeComponent();
        }

        public void AddPulse(TimeSpan hysteresis)
        {
            // Zero or negative hysteresis pulses on every call. With 5 s, calls at 0, 3 and 7 s
            // give one pulse as the timer ends at 5, then 8, then 12 s; a call at 13 s pulses
            // again.
            if (hysteresis.TotalMilliseconds > 0)
            {
                if (hysteresisTimer == null)
                {
                    AddPulse();
                }

                DisposeTimer();

                hysteresisTimer = new Timer(HysteresisEnded, null, (int)hysteresis.TotalMilliseconds, Timeout.Infinite);
            }
            else
                AddPulse();
        }

        private void AddPulse()
        {
            var pulse = new PulseShape(Canvas);
            pulse.StartPulseAnimation();
        }

        /// <summary>
        /// Runs on a thread-pool thread when the one-shot timer fires; clearing the timer lets the
        /// next AddPulse draw again.
        /// </summary>
        private void HysteresisEnded(object? state)
        {
            DisposeTimer();
        }

        private void DisposeTimer()
        {
            lock (syncRoot)
            {
                if(hysteresisTimer != null)
                {
                    hysteresisTimer.Dispose();
                    hysteresisTimer = null;
                }
            }
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            foreach (PulseShape pulse in Canvas.Children)
            {
                pulse.StopPulseAnimation();
            }

            DisposeTimer();
        }
    }

    public class PulseShape : System.Windows.Shapes.Shape
    {
        private readonly Canvas parentCanvas;
        private const double MaxAnimationDistance = 2000;

        public PulseShape(Canvas parentCanvas)
        {
            this.parentCanvas = parentCanvas;
            Stroke = Brushes.Gray;
            Fill = Brushes.White;
        }

        protected override Geometry DefiningGeometry
        {
            get
            {
                // A 14 by 14 square centred on the origin, rotated 45 degrees into a diamond.
                return new RectangleGeometry(new Rect(-7, -7, 14, 14), 0, 0, new RotateTransform(45));
            }
        }

        public void StartPulseAnimation()
        {
            parentCanvas.Children.Add(this);
            Canvas.SetRight(this, 0);
            var duration = TimeSpan.FromMilliseconds(40000);
            // Canvas.Right grows from 0 to 2000 over 40 s, 50 units per second, and the Completed
            // handler removes the shape.
            var animation = new DoubleAnimation(MaxAnimationDistance, duration);
            animation.Completed += DoubleAnimationCompleted;
            BeginAnimation(Canvas.RightProperty, animation);
        }

        public void StopPulseAnimation()
        {
            BeginAnimation(Canvas.RightProperty, null);
        }

        private void DoubleAnimationCompleted(object? sender, EventArgs e)
        {
            parentCanvas.Children.Remove(this);
        }
    }
}
