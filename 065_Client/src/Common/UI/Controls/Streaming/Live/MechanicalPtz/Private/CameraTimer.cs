/*
 * Wraps a System.Timers.Timer bound to one camera, raising Elapsed with args that carry that
 * camera. The timer is created disabled and runs only between Start and Stop; AutoReset keeps its
 * default, so it fires every interval until stopped.
 */
using System;
using System.Threading;
using System.Timers;
using Client.Common.Cameras.Data;

namespace Client.Common.UI.Controls.Streaming.Live.MechanicalPtz.Private
{
    public class CameraTimer : IDisposable
    {
        private readonly System.Timers.Timer timer;

        public CameraTimer(CameraModel camera)
        {
            Camera = camera;
            timer = new System.Timers.Timer
            {
                Enabled = false
            };
            timer.Elapsed += OnTimerElapsed;
        }

        public event EventHandler<CameraTimerElapsedEventArgs> Elapsed;

        public CameraModel Camera { get; }

        /// <summary>
        /// Duration is in milliseconds, as Interval expects, and must be above zero or setting
        /// Interval throws.
        /// </summary>
        public void Start(double duration)
        {
            timer.Interval = duration;
            timer.Start();
        }

        public void Stop()
        {
            timer.Stop();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Unhooking first stops further ticks from reaching subscribers.
                timer.Elapsed -= OnTimerElapsed;
                timer.Dispose();
            }
        }

        private void OnTimerElapsed(object sender, ElapsedEventArgs e)
        {
            // Raised on a thread-pool thread, so WPF handlers must marshal to the dispatcher.
            Elapsed?.Invoke(this, new CameraTimerElapsedEventArgs(Camera));
        }
    }

    public class CameraTimerElapsedEventArgs : EventArgs
    {
        public CameraTimerElapsedEventArgs(CameraModel camera)
        {
            Camera = camera;
        }

        public CameraModel Camera { get; }
    }
}
