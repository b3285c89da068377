/*
 * Shows activity as pulses moving across a canvas, one PulseShape each, with an optional
 * hysteresis that merges closely spaced pulses into one.
 */
using System;
using System.Threading;
using System.Windows.Controls;
using Client.Configuration.Rules.RuleHandling.UI.Triggers.Private.DeviceEvent;

namespace Client.Configuration.Rules.RuleHandling.UI.Triggers
{
    /// <summary>
    /// Interaction logic for PulseActivityControl.xaml
    /// </summary>
    public partial class PulseActivityControl : UserControl
    {
        private Timer hysteresisTimer;
        private readonly object syncRoot = new();

        public PulseActivityControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// With a positive hysteresis, a pulse is drawn only while no timer runs, and each call
        /// restarts the timer: calls at 0, 2 and 4 s with 5 s draw one pulse, and the next can come
        /// after 9 s.
        /// </summary>
        public void AddPulse(TimeSpan hysteresis)
        {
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
            {
                AddPulse();
            }
        }

        private void AddPulse()
        {
            var pulseShape = new PulseShape(Canvas);
            pulseShape.StartPulseAnimation();
        }

        private void HysteresisEnded(object state)
        {
            DisposeTimer();
        }

        /// <summary>
        /// The timer callback calls this from a thread-pool thread, so the check and clear happen
        /// under syncRoot.
        /// </summary>
        private void DisposeTimer()
        {
            lock (syncRoot)
            {
                if (hysteresisTimer != null)
                {
                    hysteresisTimer.Dispose();
                    hysteresisTimer = null;
                }
            }           
        }

        /// <summary>
        /// Each child is cast to PulseShape, so the canvas must hold only pulses.
        /// </summary>
        private void OnUnloaded(object sender, System.Windows.RoutedEventArgs e)
        {
            foreach (PulseShape child in Canvas.Children)
            {
                child.StopPulseAnimation();
            }

            DisposeTimer();
        }
    }
}
