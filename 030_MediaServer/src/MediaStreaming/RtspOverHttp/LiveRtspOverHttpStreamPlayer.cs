/*
 * Pulls live media from a camera through a filter thread and turns it into RTSP packets that the
 * RTSP-over-HTTP session reads back out of a shared buffer. Frames flow from the filter thread
 * into a media type conversion filter, then into a splitter. The splitter sends header frames to a
 * parser and, once Start has run, video and audio frames to an RTSP write filter that feeds the
 * buffer. Replies written by the session go into the same buffer, so Read hands out responses and
 * media together. GetSdpData runs a pipeline briefly just to parse headers, and Start builds a new
 * pipeline for streaming.
 */
namespace MediaServer.MediaStreaming.RtspOverHttp
{
    using System;
    using System.Threading;

    using Telvonex.Core.Logging;
    using Telvonex.DependencyInjection;
    using Telvonex.MediaStreaming;
    using Telvonex.MediaStreaming.RtspClient;

    using AcsCore.MediaStreaming;
    using AcsCore.VapixMediaStreaming;

    using MediaServer.MediaStreaming.Filters;
    using MediaServer.Rtsp;
    using MediaServer.Sdp;

    /// <summary>
    /// Class to create an http tunneling RTSP connection to a Vapix camera
    /// </summary>
    public class LiveRtspOverHttpStreamPlayer : MediaFrameStreamPlayer
    {
        private readonly TelvonexCamera camera;
        private readonly VapixMediaStreamConfiguration mediaConfiguration;
        private readonly TimeSpan connectTimeout;
        private readonly TimeSpan keepConnectionTimeout;
        private readonly MediaFrameToRtspWriteFilter mediaFrameOutput;
        private readonly RtspFrameBuffer mediaFrameOutputBuffer;
        /// <summary>
        /// Signalled by the header-parsed handler and never reset, so after the first signal any
        /// later wait returns at once.
        /// </summary>
        private readonly ManualResetEvent headersParsed = new ManualResetEvent(false);

        /// <summary>
        /// The filter thread, parser and splitter are replaced on every SetupFilters call, so
        /// members that read them see the pipeline from the most recent call.
        /// </summary>
        private IFilterThread filterThread;
        private HeaderFrameParser headerFrameParser;
        /// <summary>
        /// Cached after the first successful GetSdpData, so later DESCRIBE requests return it
        /// without reconnecting to the camera.
        /// </summary>
        private SdpSessionDescription sessionDescription;
        private MediaFrameStreamSplitter splitter;
        private bool disposed;
        private readonly ILog log = Log.Create();

        /// <summary>
        /// Rejects a null camera or configuration. The timeouts are passed unchanged to the filter
        /// thread creator. The output buffer and write filter are built once here and reused by
        /// every pipeline that SetupFilters builds.
        /// </summary>
        public LiveRtspOverHttpStreamPlayer(TelvonexCamera camera, VapixMediaStreamConfiguration mediaConfiguration, TimeSpan connectTimeout, TimeSpan keepConnectionTimeout)
        {
            if (camera == null)
            {
                throw new ArgumentNullException("camera");
            }

            if (mediaConfiguration == null)
            {
                throw new ArgumentNullException("mediaConfiguration");
            }

            log.Debug("Creating");
            
            this.camera = camera;
            this.mediaConfiguration = mediaConfiguration;
            this.connectTimeout = connectTimeout;
            this.keepConnectionTimeout = keepConnectionTimeout;

            this.mediaFrameOutputBuffer = new RtspFrameBuffer(5);
            this.mediaFrameOutput = new MediaFrameToRtspWriteFilter(this.mediaFrameOutputBuffer);
        }

        /// <summary>
        /// Audio is offered only when the configuration requests all audio.
        /// </summary>
        public override bool HasAudioAccess
        {
            get { return (this.mediaConfiguration.AudioRequest == AudioRequest.All); }
        }

        public override uint VideoFrequency
        {
            get { return (uint)SdpDescriptionBuilder.VideoFrequency; }
        }

        /// <summary>
        /// Throws if called before SetupFilters has created the parser; like PreparePlay, it
        /// returns 0 when audio information is missing.
        /// </summary>
        public override uint AudioSampleFrequency
        {
            get
            {
                return this.headerFrameParser.AudioInformation == null ? (uint)0 : this.headerFrameParser.AudioInformation.SampleFrequency;
            }
        }

        public override VideoEncoding VideoEncoding
        {
            get
            {
                return this.mediaConfiguration.VideoConfiguration.EncodingConfiguration.Encoding;
            }
        }

        /// <summary>
        /// Builds a fresh pipeline and attaches the write filter for both video and audio before
        /// the thread starts, so frames from the first reads already reach the buffer.
        /// </summary>
        public override void Start()
        {
            log.Debug("Start");

            this.SetupFilters();

            this.splitter.AddOutput(MajorFormat.Video, this.mediaFrameOutput);
            this.splitter.AddOutput(MajorFormat.Audio, this.mediaFrameOutput);

            this.filterThread.Start();
        }

        /// <summary>
        /// Interrupts the running filter thread, whose Stopped event then unhooks this player's
        /// handlers. Calling it before any pipeline exists only logs a warning.
        /// </summary>
        public override void Stop()
        {
            log.Debug("Stop");

            if (this.filterThread != null)
            {
                this.filterThread.Interrupt();
            }
            else
            {
                Log.Warn("Trying to stop when not started.");
            }
        }

        /// <summary>
        /// RTSP responses queued by Write and RTP packets from the write filter share this buffer,
        /// so either kind can come back here.
        /// </summary>
        public override RtspPacket Read()
        {
            return this.mediaFrameOutputBuffer.Read();
        }

        public override void Write(RtspResponse response)
        {
            this.mediaFrameOutputBuffer.Write(response);
        }

        /// <summary>
        /// Produces the SDP for DESCRIBE. Without a cached description, it builds a pipeline and
        /// runs it only until the header frames are parsed, then stops it and asks the parser for
        /// the SDP. It returns null when no headers arrive within 10 seconds, which the DESCRIBE
        /// handler turns into a 501 reply.
        /// </summary>
        public override SdpSessionDescription GetSdpData(string serverAddress)
        {
            if (this.sessionDescription != null)
            {
                return this.sessionDescription;
            }
            
            this.SetupFilters();
            this.filterThread.Start();
            
            if (!this.headersParsed.WaitOne(10000))
            {
                Stop();
                return null;
            }

            // The thread is stopped once the headers are known; streaming later uses the new
            // pipeline built by Start.
            this.Stop();

            // TimeSpan.MaxValue is passed as the duration because a live stream has no end.
            this.sessionDescription = this.headerFrameParser.GetSdpData(serverAddress, TimeSpan.MaxValue);
            this.sessionDescription.SessionName = "Live Media Presentation";
            return this.sessionDescription;
        }

        /// <summary>
        /// Delegates to the write filter, so PreparePlay must have initialised it first.
        /// </summary>
        public override uint GetTimestampOfFirstMediaPacket(double timeInSec, int frequency)
        {
            return this.mediaFrameOutput.Timestamp(timeInSec, frequency);
        }

        /// <summary>
        /// Live streams ignore the requested range: start is fixed at 0 and stop at -1, so the PLAY
        /// reply's Range header becomes "npt=0-". The encodings come from the parser filled during
        /// GetSdpData, because the PLAY handler calls this before Start builds a new parser.
        /// Missing audio or video information falls back to a sample frequency of 0 and the default
        /// encoding values, whose payload ids are then looked up.
        /// </summary>
        public override void PreparePlay(double? startTimeSec, double? stopTimeSec)
        {
            this.StartTime = 0;
            this.StopTime = -1;
            var sampleFrequency = this.headerFrameParser.AudioInformation == null ? (uint)0 : this.headerFrameParser.AudioInformation.SampleFrequency;
            var audioEncoding = (this.headerFrameParser.AudioInformation != null) ? this.headerFrameParser.AudioInformation.AudioEncoding : default(AudioEncoding);
            var videoEncoding = (this.headerFrameParser.VideoInformation != null) ? this.headerFrameParser.VideoInformation.VideoEncoding : default(VideoEncoding);
            this.mediaFrameOutput.Init(DateTime.MinValue, (int)sampleFrequency, SdpDescriptionBuilder.VideoFrequency, SdpDescriptionBuilder.AudioPayloadId(audioEncoding), SdpDescriptionBuilder.VideoPayloadId(videoEncoding), audioEncoding, videoEncoding);
        }

        /// <summary>
        /// Shuts down the shared output buffer, whereas Stop only interrupts the filter thread.
        /// </summary>
        public override void Shutdown()
        {
            this.mediaFrameOutputBuffer.Shutdown();
        }

        public override ushort NextSequenceNumber(MajorFormat mediaFormat)
        {
            return this.mediaFrameOutput.NextSequenceNumber(mediaFormat);
        }

        /// <summary>
        /// Unhooks events and releases the wait handle, write filter and buffer, but only on the
        /// first call that has disposing true.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            Log.Debug("Disposed called");

            if (!this.disposed)
            {
                if (disposing)
                {
                    this.CleanupEvents();
                    this.headersParsed.Close();
                    this.mediaFrameOutput.Dispose();
                    this.mediaFrameOutputBuffer.Dispose();
                }
            }

            this.disposed = true;
        }

        /// <summary>
        /// Detaches this player's handlers from the current filter thread and parser so that a
        /// replaced or stopped pipeline no longer calls back into it. Does nothing for members that
        /// are still null.
        /// </summary>
        private void CleanupEvents()
        {
            if (this.filterThread != null)
            {
                this.filterThread.ErrorOccurred -= this.FilterThreadErrorOccurred;
                this.filterThread.Stopped -= this.FilterThreadStopped;
            }

            if (this.headerFrameParser != null)
            {
                this.headerFrameParser.HeaderFramesParsed -= this.HeaderFrameParserHeaderFramesParsed;
            }
        }

        private void SetupFilters()
        {
            // Handlers on the previous pipeline must be removed before its fields are overwritten;
            // otherwise the old objects would still raise events into this player.
            this.CleanupEvents();

            const int MaxClockDriftInMs = 100;
            const int MaxClockSyncIntervalInSec = 10;
            const double ClockDriftResynchAdjustmentMaxSpeedRatioDecrement = 0.5;
            const int RtcpSenderReportIntervalInMs = 2500;
            const bool IsRtcpSenderReportEnabled = true;
            // The drift settings are built from the named constants (100 ms, 10 s, 0.5). They are
            // passed to the filter thread creator together with the RTCP sender report interval of
            // 2500 ms.
            var clockDriftSettings = new ClockDriftSettings(TimeSpan.FromMilliseconds(MaxClockDriftInMs), TimeSpan.FromSeconds(MaxClockSyncIntervalInSec), ClockDriftResynchAdjustmentMaxSpeedRatioDecrement);

            this.headerFrameParser = new HeaderFrameParser();
            this.splitter = new MediaFrameStreamSplitter();
            // Only header frames get an output here. Start adds the video and audio outputs, so
            // while GetSdpData runs, media frames are not routed to the write filter.
            this.splitter.AddOutput(MajorFormat.Header, this.headerFrameParser);

            var filterThreadCreator = new VapixFilterThreadCreator("PribeVo", this.connectTimeout, this.keepConnectionTimeout, clockDriftSettings, 100, RtcpSenderReportIntervalInMs, IsRtcpSenderReportEnabled);

            var converter = new MediaTypeConversionFilter(DirectShowMediaSubtype.MJpegOnly, DirectShowMediaSubtype.RgbOnly)
            {
                Output = this.splitter
            };

            // The created thread feeds the converter built above, whose output is the splitter.
            this.filterThread = filterThreadCreator.Create(converter, this.camera, this.mediaConfiguration);

            this.SetupEvents();
        }

        /// <summary>
        /// Fires once per pipeline: it unsubscribes itself and then releases the wait in
        /// GetSdpData.
        /// </summary>
        private void HeaderFrameParserHeaderFramesParsed(object sender, EventArgs e)
        {
            this.headerFrameParser.HeaderFramesParsed -= this.HeaderFrameParserHeaderFramesParsed;
            this.headersParsed.Set();
        }

        private void FilterThreadStopped(object sender, EventArgs e)
        {
            this.CleanupEvents();
        }

        /// <summary>
        /// Any filter thread error interrupts the thread through Stop.
        /// </summary>
        private void FilterThreadErrorOccurred(object sender, EventArgs e)
        {
            Log.Debug("FilterThreadErrorOccurred");

            this.Stop();
        }

        /// <summary>
        /// Must run after the thread and parser are assigned, since CleanupEvents later removes
        /// exactly these handlers.
        /// </summary>
        private void SetupEvents()
        {
            this.filterThread.ErrorOccurred += this.FilterThreadErrorOccurred;
            this.filterThread.Stopped += this.FilterThreadStopped;
            this.headerFrameParser.HeaderFramesParsed += this.HeaderFrameParserHeaderFramesParsed;
        }
    }
}
