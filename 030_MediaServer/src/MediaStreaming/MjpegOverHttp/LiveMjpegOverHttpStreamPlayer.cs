using System;
using Telvonex.Core;
using Telvonex.Core.Logging;
using MediaServer.Http;
using MediaServer.MediaStreaming.Filters;
using Telvonex.MediaStreaming;
using Telvonex.MediaStreaming.RtspClient;
using AcsCore.VapixMediaStreaming;

namespace MediaServer.MediaStreaming.MjpegOverHttp
{
    /// <summary>
    /// Provides the capability to subscribe to live video in Mjpeg over HTTP.
    /// </summary>
    public class LiveMjpegOverHttpStreamPlayer : IDisposable
    {
        // Streaming Parameters
        private readonly TelvonexCamera camera;
        private readonly VapixMediaStreamConfiguration mediaConfiguration;
        private readonly TimeSpan connectTimeout;
        private readonly TimeSpan keepConnectionTimeout;
        private readonly TimeSpan clockDriftTolerance;
        private readonly TimeSpan clockDriftCompensationThreshold;
        private readonly HttpOutboundResponse output;

        private IFilterThread filterThread;
        private bool disposed;

        /// <summary>
        /// Initializes a new instance of the <see cref="LiveMjpegOverHttpStreamPlayer"/> class.
        /// </summary>
        /// <param name="camera">The source camera.</param>
        /// <param name="mediaConfiguration">The source configuration.</param>
        /// <param name="connectTimeout">The connect timeout.</param>
        /// <param name="keepConnectionTimeout">The keep connection timeout.</param>
        /// <param name="clockDriftTolerance">The clock drift tolerance.</param>
        /// <param name="clockDriftCompensationThreshold">The clock drift compensation threshold.</param>
        /// <param name="output">The output to use.</param>
        /// <exception cref="System.ArgumentNullException">camera, mediaConfiguration or output.</exception>
        /// <exception cref="ArgumentException">Illegal video encoding;mediaConfiguration</exception>
        public LiveMjpegOverHttpStreamPlayer(TelvonexCamera camera, VapixMediaStreamConfiguration mediaConfiguration, TimeSpan connectTimeout, 
            TimeSpan keepConnectionTimeout, TimeSpan clockDriftTolerance, TimeSpan clockDriftCompensationThreshold, 
            HttpOutboundResponse output)
        {
            if (camera == null)
            {
                throw new ArgumentNullException("camera");
            }

            if (mediaConfiguration == null)
            {
                throw new ArgumentNullException("mediaConfiguration");
            }

            // Only MJPEG is accepted because the frames are written out unchanged as JPEG parts of
            // a multipart response.
            if (mediaConfiguration.VideoConfiguration.EncodingConfiguration.Encoding != VideoEncoding.MJpeg)
            {
                throw new ArgumentException("Illegal video encoding", "mediaConfiguration");
            }

            if (output == null)
            {
                throw new ArgumentNullException("output");
            }

            // The configuration is checked for MJPEG before output is checked, so a null output
            // with a wrong encoding reports the encoding.
            this.camera = camera;
            this.mediaConfiguration = mediaConfiguration;
            this.connectTimeout = connectTimeout;
            this.keepConnectionTimeout = keepConnectionTimeout;
            this.clockDriftTolerance = clockDriftTolerance;
            this.clockDriftCompensationThreshold = clockDriftCompensationThreshold;
            this.output = output;
        }

        /// <summary>
        /// Starts this instance.
        /// </summary>
        public void Start()
        {
            // The filter chain is built on each Start, so Stop must follow a Start; Stop before
            // Start throws because the filter thread is still null.
            this.SetupFilters();
            this.filterThread.Start();
        }

        /// <summary>
        /// Stops this instance.
        /// </summary>
        public void Stop()
        {
            // Stop only interrupts the filter thread; it does not clear it, so calling Start again
            // builds a fresh thread.
            this.filterThread.Interrupt();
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
            Log.Debug("Disposed called");

            if (this.disposed)
            {
                return;
            }

            // The filter thread is interrupted here, so disposing also ends streaming.
            if (disposing && this.filterThread != null)
            {
                this.filterThread.Interrupt();
            }

            this.disposed = true;
        }

        /// <summary>
        /// Sets up the filters for the filterthread.
        /// </summary>
        private void SetupFilters()
        {
            var writeFilter = new MediaFrameMjpegHttpWriteFilter(this.output);
            // The two tolerances are passed swapped relative to the constructor's order: threshold
            // first, then tolerance, with a fixed factor of 0.5.
            var settings = new ClockDriftSettings(this.clockDriftCompensationThreshold, this.clockDriftTolerance, 0.5);
            var creator = new VapixFilterThreadCreator("Example Camera Station", this.connectTimeout, this.keepConnectionTimeout, settings,
                100, 2500, true);

            this.filterThread = creator.Create(writeFilter, this.camera, this.mediaConfiguration);
            // The handler is attached after creation, so errors raised while creating the thread
            // are not routed to Stop.
            this.filterThread.ErrorOccurred += this.FilterThreadErrorOccurred;
        }

        /// <summary>
        /// Handles an error occurring in the filter thread.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="ErrorOccurredEventArgs"/> instance containing the event data.</param>
        private void FilterThreadErrorOccurred(object sender, EventArgs e)
        {
            Log.Debug("FilterThreadErrorOccurred");
            // Any filter thread error ends streaming to this client by interrupting the thread.
            this.Stop();
        }
    }
}
