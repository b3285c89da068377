using System;
using Telvonex.Core.Logging;
using MediaServer.MediaStreaming.RtspOverHttp;
using MediaServer.Rtsp;
using Telvonex.MediaStreaming;

namespace MediaServer.MediaStreaming.Filters
{
    /// <summary>
    /// Converts MediaFrames to RTP-packets and then to Rtsp Interleaved packets.
    /// </summary>
    public class MediaFrameToRtspWriteFilter : IWriteFilter<MediaFrame>
    {
        private readonly RtspPacketBuilder rtspPacketBuilder;
        private readonly IRtspFrameWriteFilter output;
        private readonly object syncRoot = new object();

        private bool rtspPacketBuilderInitialized;
        private DateTime startTime;
        private int audioFrequency;
        private int videoFrequency;
        private uint audioPayloadId;
        private uint videoPayloadId;
        private AudioEncoding audioEncoding;
        private VideoEncoding videoEncoding;
        private bool disposed;
        private DateTime lastMediaFrameTimestamp = DateTime.MinValue;

        /// <summary>
        /// Initializes a new instance of the <see cref="MediaFrameToRtspWriteFilter"/> class.
        /// </summary>
        /// <param name="output">The output to use.</param>
        public MediaFrameToRtspWriteFilter(IRtspFrameWriteFilter output)
        {            
            this.rtspPacketBuilder = new RtspPacketBuilder();            
            this.output = output;
        }
        
        /// <summary>
        /// Gets the Ssrc used for RTP-packets.
        /// </summary>
        public uint RtpHeaderSsrc
        {
            get
            {
                return this.rtspPacketBuilder.RtpHeaderSsrc;
            }
        }

        /// <summary>
        /// Gets the UTC time when last mediaFrame was written to Filter
        /// </summary>
        public DateTime LastMediaFrameTimestamp
        {
            get
            {
                // Before any frame, the start time stands in for the last frame time.
                return this.lastMediaFrameTimestamp == DateTime.MinValue ? StartTime : this.lastMediaFrameTimestamp;
            }
        }

        /// <summary>
        /// Gets the media output.
        /// </summary>
        public IRtspFrameWriteFilter Output
        {
            get
            {
                return this.output;
            }
        }

        /// <summary>
        /// Gets the start time.
        /// </summary>
        public DateTime StartTime
        {
            get
            {
                return this.startTime;
            }
        }

        /// <summary>
        /// Starts this instance.
        /// </summary>
        public void Start()
        {
            Log.Debug("Start");
            this.output.Start();
            Log.Debug("Started");
        }

        /// <summary>
        /// Stops this instance.
        /// </summary>
        public void Stop()
        {
            Log.Debug("Stop");
            
            lock (this.syncRoot)
            {
                if (this.output != null)
                {
                    this.output.Stop();
                }
            }
                        
            Log.Debug("Stopped");
        }
                
        /// <summary>
        /// Initalizes a new RtpPacketBuilder.
        /// </summary>
        /// <param name="startTime">The start time for the RTSP-session.</param>
        /// <param name="audioFrequency">The audio frequency.</param>
        /// <param name="videoFrequency">The video frequency.</param>
        /// <param name="audioPayloadId">The payload id used for RTP-packets containing audio data.</param>
        /// <param name="videoPayloadId">The payload id used for RTP-packets containing video data.</param>
        /// <param name="audioEncoding">The audio encoding.</param>
        /// <param name="videoEncoding">The video encoding.</param>
        public void Init(DateTime startTime, int audioFrequency, int videoFrequency, uint audioPayloadId, uint videoPayloadId,
            AudioEncoding audioEncoding, VideoEncoding videoEncoding)
        {
            this.startTime = startTime;
            this.audioFrequency = audioFrequency;
            this.videoFrequency = videoFrequency;
            this.audioPayloadId = audioPayloadId;
            this.videoPayloadId = videoPayloadId;
            this.audioEncoding = audioEncoding;
            this.videoEncoding = videoEncoding;
            // Init also resets the last frame time, so LastMediaFrameTimestamp starts at the
            // session start.
            this.lastMediaFrameTimestamp = startTime;
        }
        
        /// <summary>
        /// Gets the timestamp.
        /// </summary>
        /// <param name="timeInSec">The time in sec.</param>
        /// <param name="frequency">The frequency.</param>
        /// <returns>The timestamp.</returns>
        public uint Timestamp(double timeInSec, int frequency)
        {
            return this.rtspPacketBuilder.Timestamp(timeInSec, frequency);
        }

        /// <summary>
        /// Gets the timestamp.
        /// </summary>
        /// <param name="time">The time.</param>
        /// <param name="frequency">The frequency.</param>
        /// <returns>The timestamp.</returns>
        public uint Timestamp(DateTime time, int frequency)
        {
            return this.rtspPacketBuilder.Timestamp(time, frequency);
        }  

        /// <summary>
        /// Nexts the sequence number.
        /// </summary>
        /// <param name="mediaFormat">The major format.</param>
        /// <returns>Sequence number.</returns>
        public ushort NextSequenceNumber(MajorFormat mediaFormat)
        {
            // Every format other than video, including metadata, uses the audio sequence counter.
            if (mediaFormat == MajorFormat.Video)
            {
                return this.rtspPacketBuilder.NextSequenceNumber(ResourceStreamType.Video);
            }

            return this.rtspPacketBuilder.NextSequenceNumber(ResourceStreamType.Audio);
        }

        /// <summary>
        /// Builds RtpMediaPacket-packets from the incoming data and writes them on output.
        /// </summary>
        /// <param name="mediaItem">The MediaFrame containing the data.</param>
        public void Write(MediaFrame mediaItem)
        {
            if (mediaItem == null)
            {
                throw new ArgumentNullException("mediaItem");
            }

            // End of media is handled before any packet builder set-up and sends only BYE packets,
            // one per present stream.
            if (mediaItem is EndOfMedia)
            {
                EndOfMedia endOfMedia = mediaItem as EndOfMedia;
                
                // We've got an EndOfMedia event.

                if ((mediaItem as EndOfMedia).HasVideo)
                {
                    this.WriteByePacketVideo();
                }

                if (endOfMedia.HasAudio)
                {
                    this.WriteByePacketAudio();
                }

                return;
            }

            // The time is recorded before the format check, so frames of any format keep the
            // session marked active.
            this.lastMediaFrameTimestamp = mediaItem.StartTime;

            if (mediaItem.MajorFormat != MajorFormat.Video && mediaItem.MajorFormat != MajorFormat.Audio)
            {
                Log.Debug("Sending {0} mediaframe", mediaItem.MajorFormat);
            }

            // The packet builder is set up once, on the first real frame, with the values given to
            // Init.
            if (this.rtspPacketBuilderInitialized == false)
            {
                this.rtspPacketBuilderInitialized = true;

                // Without a prior Init, the first frame's time becomes the RTP time origin.
                if (this.StartTime == DateTime.MinValue)
                {                    
                    // No start time was given, use the first media frame's start time
                    this.startTime = mediaItem.StartTime;
                }

                this.rtspPacketBuilder.Init(
                    this.StartTime, this.audioFrequency, this.videoFrequency, this.audioPayloadId, this.videoPayloadId, this.audioEncoding, this.videoEncoding);
            }
                        
            Log.Trace("before write to output {0}", mediaItem);

            try
            {
                foreach (RtspMediaPacket packet in this.rtspPacketBuilder.BuildRtspPackets(mediaItem))
                {
                    // A null output is tolerated here, but Start, Dispose and the BYE writes
                    // assume it is not null.
                    if (this.output != null)
                    {
                        this.output.Write(packet);
                    }
                }
            }
            catch (System.IO.IOException e)
            {
                Log.Debug("{0} (Server's buffer is full with {1} media frames from camera.)", e.Message, mediaItem.MajorFormat);
                throw new MediaException("Could not write media frame.", e);
            }
            catch (ObjectDisposedException)
            {
                // Frames arriving after the output is closed are dropped instead of failing the
                // stream.
                Log.Warn("Ignoring media frame because this instance has been stopped once.");
                return;
            }
            
            Log.Trace("after write to output {0}", mediaItem);
        }

        public FilterInfo GetFilterInfo()
        {
            return new FilterInfo("MediaFrameToRtspWriteFilter", this.GetHashCode());
        }

        /// <summary>
        /// Releases all resources used by this instance.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources
        /// </summary>
        /// <param name="disposing">
        ///   <c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged
        ///   resources.
        /// </param>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    // Dispose stops the output once; later calls do nothing.
                    this.output.Stop();
                }

                disposed = true;
            }
        }
        #region private methods

        /// <summary>
        /// Writes the bye packet video.
        /// </summary>
        private void WriteByePacketVideo()
        {
            Log.Debug("WriteByePacketVideo");
            this.output.Write(this.rtspPacketBuilder.BuildByePacketVideo());
        }

        /// <summary>
        /// Writes the bye packet audio.
        /// </summary>
        private void WriteByePacketAudio()
        {
            Log.Debug("WriteByePacketAudio");
            this.output.Write(this.rtspPacketBuilder.BuildByePacketAudio());
        }

        #endregion
    }
}
