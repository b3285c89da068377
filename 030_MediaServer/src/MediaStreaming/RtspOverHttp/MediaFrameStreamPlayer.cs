using Telvonex.MediaStreaming;
using MediaServer.Rtsp;
using MediaServer.Sdp;
using System;

namespace MediaServer.MediaStreaming.RtspOverHttp
{
    /// <summary>
    /// The media frame stream player
    /// </summary>
    public abstract class MediaFrameStreamPlayer : IDisposable
    {
        /// <summary>
        /// The maximum RTSP packets in buffer
        /// </summary>
        protected const int MaxRtspPacketsInBuffer = 5;

        /// <summary>
        /// Specify if the object is disposed
        /// </summary>
        private bool disposed;

        protected MediaFrameStreamPlayer()
        {
            this.IsPaused = false;
            // A negative MaxStopTime means no upper bound has been set yet.
            this.MaxStopTime = -1.0;
        }

        /// <summary>
        /// Specify if the player is paused
        /// </summary>
        public bool IsPaused
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the start time.
        /// </summary>
        /// <value>
        /// The start time.
        /// </value>
        public double StartTime
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the stop time.
        /// </summary>
        /// <value>
        /// The stop time.
        /// </value>
        public double StopTime
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the maximum stop time.
        /// </summary>
        /// <value>
        /// The maximum stop time.
        /// </value>
        public double MaxStopTime
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the speed.
        /// </summary>
        /// <value>
        /// The speed.
        /// </value>
        public virtual double Speed
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether [pull].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [pull]; otherwise, <c>false</c>.
        /// </value>
        public virtual bool Pull
        {
            get; set;
        }

        /// <summary>
        /// Start playing the media
        /// </summary>
        public abstract void Start();

        /// <summary>
        /// Stops the play perform by this instance
        /// </summary>
        /// <remarks>Implementation classes should override this if it is required to
        /// stop the play the media</remarks>
        public abstract void Stop();

        /// <summary>
        /// Pauses the play perform by this instance
        /// </summary>
        /// <remarks>Implementation classes should override this if it is required to
        /// pause the play of the media</remarks> 
        public void Pause()
        {
            // The flag is set before Stop so that an overriding Stop, or code that reads IsPaused
            // afterwards, can tell a pause apart from a full stop.
            this.IsPaused = true;
            // Pausing reuses Stop, so a paused player has to be started again through Start rather
            // than resumed in place.
            this.Stop();
        }

        /// <summary>
        /// Reads the RTSP packet
        /// </summary>
        /// <returns>The RTSP packet</returns>
        /// <remarks></remarks>
        public abstract RtspPacket Read();

        /// <summary>
        /// Writes the specified RTSP request response.
        /// </summary>
        /// <param name="response">The RTSP response.</param>
        /// <remarks>This is used by the Client to uodate the Sever with extra information, such as,
        /// audio data</remarks>
        public abstract void Write(RtspResponse response);

        /// <summary>
        /// Gets the SDP data.
        /// </summary>
        /// <param name="serverAddress">The server address.</param>
        /// <returns>SdpSessionDescription.</returns>
        public abstract SdpSessionDescription GetSdpData(string serverAddress);

        /// <summary>
        /// Gets the timestamp of first media packet.
        /// </summary>
        /// <param name="timeInSec">The time in sec.</param>
        /// <param name="frequency">The frequency.</param>
        /// <returns>uint.</returns>
        public abstract uint GetTimestampOfFirstMediaPacket(double timeInSec, int frequency);

        /// <summary>
        /// Prepares the play.
        /// </summary>
        /// <param name="startTimeSec">The start time sec.</param>
        /// <param name="stopTimeSec">The stop time sec.</param>
        public abstract void PreparePlay(double? startTimeSec, double? stopTimeSec);

        public abstract bool HasAudioAccess
        {
            get;
        }

        public abstract uint VideoFrequency
        {
            get;
        }

        public abstract uint AudioSampleFrequency
        {
            get;
        }

        public abstract VideoEncoding VideoEncoding
        {
            get;
        }

        /// <summary>
        /// Shutdowns this instance.
        /// </summary>
        public abstract void Shutdown();

        /// <summary>
        /// Sequence numbers are kept for each major format, so video and audio each carry their own
        /// counter.
        /// </summary>
        public abstract ushort NextSequenceNumber(MajorFormat mediaFormat);

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Release all managed and un-managed resources used by this instance
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanged resources
        /// false to release only unmanaged resources</param>
        protected virtual void Dispose(bool disposing)
        {
            // The base class holds nothing to release; the flag only records that disposal has
            // happened, and derived classes release their own resources in their overrides.
            if (!this.disposed)
            {
            }

            this.disposed = true;
        }
    }
}
