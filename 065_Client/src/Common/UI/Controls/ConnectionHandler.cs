namespace Client.Common.UI.Controls
{
    using System;
    using System.Timers;

    /// <summary>
    /// The reconnection countdown of a video view: once started it tells each second left (on a timer thread) and
    /// then that the time is up. Start begins the countdown anew; Stop ends it without the time being up.
    /// </summary>
    public sealed class ConnectionHandler : IDisposable
    {
        /// <summary>
        /// Seconds from a lost stream to the next try.
        /// </summary>
        private const int CountdownSeconds = 10;

        private readonly Timer timer = new Timer(1000) { AutoReset = true };
        private readonly object syncRoot = new object();
        private int secondsLeft;

        public ConnectionHandler()
        {
            timer.Elapsed += OnElapsed;
        }

        public event EventHandler<SecondExpiredEventArgs> SecondElapsed;

        public event EventHandler TimerExpired;

        public void Start()
        {
            lock (syncRoot)
            {
                secondsLeft = CountdownSeconds;
                timer.Stop();
                timer.Start();
            }

            SecondElapsed?.Invoke(this, new SecondExpiredEventArgs(CountdownSeconds));
        }

        public void Stop()
        {
            lock (syncRoot)
            {
                timer.Stop();
            }
        }

        public void Dispose()
        {
            timer.Elapsed -= OnElapsed;
            timer.Dispose();
        }

        private void OnElapsed(object sender, ElapsedEventArgs e)
        {
            int left;
            lock (syncRoot)
            {
                if (!timer.Enabled)
                {
                    return;
                }

                left = --secondsLeft;
                if (left <= 0)
                {
                    timer.Stop();
                }
            }

            if (left > 0)
            {
                SecondElapsed?.Invoke(this, new SecondExpiredEventArgs(left));
            }
            else
            {
                TimerExpired?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
