using System;
using Telvonex.Core;
using Telvonex.Core.Logging;
using MediaServer.Http;
using Telvonex.MediaStreaming;
using AcsCore.VapixMediaStreaming;

namespace MediaServer.MediaStreaming.MjpegOverHttp
{
    /// <summary>
    /// A resource that provides Mjpeg over HTTP video.
    /// </summary>
    public class MjpegOverHttpResource : IMediaResource
    {
        // Streaming Parameters
        private readonly TelvonexCamera camera;
        private readonly VapixMediaStreamConfiguration mediaConfiguration;
        private readonly TimeSpan connectTimeout;
        private readonly TimeSpan keepConnectionTimeout;
        private readonly TimeSpan clockDriftTolerance;
        private readonly TimeSpan clockDriftCompensationThreshold;
        /// <summary>
        /// Not readonly because the output arrives later through AddOutput, and it must be set
        /// before Start.
        /// </summary>
        private HttpOutboundResponse output;

        private LiveMjpegOverHttpStreamPlayer livePlayer;
        private bool disposed;

        /// <summary>
        /// Initializes a new instance of the <see cref="MjpegOverHttpResource"/> class.
        /// </summary>
        /// <param name="camera">The source camera.</param>
        /// <param name="mediaConfiguration">The source configuration.</param>
        /// <param name="connectTimeout">The connect timeout.</param>
        /// <param name="keepConnectionTimeout">The keep connection timeout.</param>
        /// <param name="clockDriftTolerance">The clock drift tolerance.</param>
        /// <param name="clockDriftCompensationThreshold">The clock drift compensation threshold.</param>
        public MjpegOverHttpResource(TelvonexCamera camera, VapixMediaStreamConfiguration mediaConfiguration, TimeSpan connectTimeout,
            TimeSpan keepConnectionTimeout, TimeSpan clockDriftTolerance, TimeSpan clockDriftCompensationThreshold)
        {
            this.camera = camera;
            this.mediaConfiguration = mediaConfiguration;
            this.connectTimeout = connectTimeout;
            this.keepConnectionTimeout = keepConnectionTimeout;
            this.clockDriftTolerance = clockDriftTolerance;
            this.clockDriftCompensationThreshold = clockDriftCompensationThreshold;
        }

        /// <summary>
        /// Adds the output to the resource.
        /// </summary>
        /// <param name="response">The response to add.</param>
        public void AddOutput(HttpOutboundResponse response)
        {
            // A second call replaces the previous response; only the last one receives video.
            this.output = response;
        }

        /// <summary>
        /// Starts the resource.
        /// </summary>
        public void Start()
        {
            // A new player is created on every Start without disposing any earlier one, so Start
            // should be called once per resource.
            this.livePlayer = new LiveMjpegOverHttpStreamPlayer(this.camera, this.mediaConfiguration, this.connectTimeout, 
                this.keepConnectionTimeout, this.clockDriftTolerance, this.clockDriftCompensationThreshold, this.output);
            this.livePlayer.Start();
        }

        /// <summary>
        /// Stops the resource.
        /// </summary>
        public void Stop()
        {
            // Throws if Start was never called, because the player is only created there.
            this.livePlayer.Stop();
        }

        /// <summary>
        /// Shutdowns the resource.
        /// </summary>
        public void Shutdown()
        {
        }

        /// <summary>
        /// Releases all resources used by this instance.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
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
            if (!this.disposed)
            {
                if (disposing)
                {
                    if (this.livePlayer != null)
                    {
                        // Disposing the player also interrupts its filter thread, so streaming
                        // ends.
                        this.livePlayer.Dispose();
                    }
                }
            }

            // Set outside the check, so repeated calls are harmless no-ops.
            this.disposed = true;
        }
    }
}
