/*
 * Holds the per-session data that all RTSP states share: the stream player, the session id and
 * SSRC, which tracks were set up, and an inactivity timer. The timer's interval is the session
 * timeout in seconds times 1000, so 60 gives 60000 ms. When the timer elapses, the registered
 * InactivityHandler is called. Disposing releases both the timer and the player, so this object
 * owns the player.
 */
namespace MediaServer.MediaStreaming.RtspOverHttp
{
    using System;
    using System.Globalization;
    using System.Timers;

    using Telvonex.Core.Logging;
    using Telvonex.MediaStreaming;

    using AcsCore.VapixMediaStreaming;

    using Timer = System.Timers.Timer;

    /// <summary>
    /// Class used to pass state information about a <see cref="RtspOverHttpResource"/> to the different 
    /// state classes.
    /// </summary>
    internal class RtspResourceStateObject : IDisposable
    {
        private bool disposed;

        public RtspResourceStateObject(MediaFrameStreamPlayer mediaFrameStreamPlayer, int sessionInactivityTimeoutInSeconds)
        {
            this.MediaFrameStreamPlayer = mediaFrameStreamPlayer;
            this.SessionInactivityTimeoutInSeconds = sessionInactivityTimeoutInSeconds;
            this.InactivityTimer = new Timer(this.SessionInactivityTimeoutInSeconds * 1000);
            this.InactivityTimer.Elapsed += this.InactivityTimer_Elapsed;
        }

        public delegate void TimeoutDueToInactivity();

        public MediaFrameStreamPlayer MediaFrameStreamPlayer { get; private set; }

        public int SessionInactivityTimeoutInSeconds { get; private set; }

        public Timer InactivityTimer { get; private set; }

        /// <summary>
        /// When no handler is set, an elapsed timer does nothing.
        /// </summary>
        public TimeoutDueToInactivity InactivityHandler { private get; set; }

        public bool VideoRequested { get; set; }

        public bool AudioRequested { get; set; }

        public uint RtpSsrc { get; private set; }

        public string SessionId { get; private set; }

        public VideoEncoding VideoEncoding
        {
            get
            {
                return this.MediaFrameStreamPlayer.VideoEncoding;
            }
        }

        /// <summary>
        /// Generates a new random SSRC and session id, which later SETUP replies put in their
        /// Transport and Session headers.
        /// </summary>
        public void InitializeSession()
        {
            this.RtpSsrc = (uint)RandomPositiveNumber.Generate(1, int.MaxValue, 0);
            this.SessionId = RandomPositiveNumber.Generate(1, 999, 5).ToString(CultureInfo.InvariantCulture);
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    this.InactivityTimer.Dispose();
                    this.InactivityTimer = null;
                    this.MediaFrameStreamPlayer.Dispose();
                }

                this.disposed = true;
            }
        }

        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, so the handler runs outside
        /// the thread that handles requests.
        /// </summary>
        private void InactivityTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (this.InactivityHandler != null)
            {
                this.InactivityHandler();
            }
        }
    }
}
