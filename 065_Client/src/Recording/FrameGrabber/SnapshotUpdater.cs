/*
 * Produces still images of a recording at a given time. A short-lived stream manager is started
 * for the recording's server, and its buffer is fed to a VideoSampleGrabber. The decoded frame
 * becomes a frozen WPF BitmapSource, either full size or resized to 240 pixels wide. GrabSnapshot
 * returns null for expected failures, and GrabAndUpdateSnapshot turns that into the matching
 * bitmap on the view model. GrabSnapshotAsync runs GrabSnapshot off the calling thread through a
 * throttler created with a limit of five.
 */
namespace Client.Recording.FrameGrabber
{
    using System;
    using System.Drawing;
    using System.Threading.Tasks;
    using System.Runtime.InteropServices;
    using System.Windows.Interop;
    using System.Windows.Media.Imaging;
    using Telvonex.ClientCommunication.Prism;
    using Telvonex.Core.Logging;
    using Telvonex.Core.Threading;
    using Client.Configuration.Cameras.ScheduledExport.Data;
    using Client.Recording.FrameGrabber.Private;
    using Client.Recording.StreamBuffer;

    public class SnapshotUpdater : ISnapshotUpdater
    {
        private const int DefaultMaxConcurrentAsyncUpdates = 5;
        private const int DefaultSnapshotWidthPixels = 240;

        /// <summary>
        /// Each GrabSnapshotAsync call on this instance is submitted to this one throttler at
        /// normal priority.
        /// </summary>
        private readonly TaskThrottler taskTrottler;

        public SnapshotUpdater()
        {
            this.taskTrottler = new TaskThrottler(DefaultMaxConcurrentAsyncUpdates);
        }

        public void GrabAndUpdateSnapshot(RecordingViewModel recording, bool scaleDownPicture)
        {
            try
            {
                // Uses the recording's own SnapshotTime; null means the server, buffer or frame
                // was unavailable or a caught exception occurred.
                var snapshot = this.GrabSnapshot(recording, recording.SnapshotTime, scaleDownPicture);

                if (snapshot == null)
                {
                    recording.SetErrorBitmap();
                }
                else
                {
                    recording.SetSnapshot(snapshot);
                }               
            }
            catch (Telvonex.MediaStreaming.MediaException ex)
            {
                // GrabSnapshot does not catch MediaException, so it arrives here; exception types
                // caught by neither method propagate to the caller.
                Log.Warn("MediaException, due to missing decoder {0}", ex);

                recording.SetMissingDecoderBitmap();
            }
        }

        public BitmapSource GrabSnapshot(
            RecordingViewModel recording, 
            DateTime snapshotTime, 
            bool scaleDownPicture)
        {
            StreamManager stream = null;
            try
            {                
                // Null when the recording's server is not registered; no stream was started, so
                // the finally block has nothing to stop.
                stream = CreateStreamManager(recording);

                if (stream == null) 
                {
                    return null;
                }

                var buffer = stream.GetStreamBuffer(recording);

                if (buffer == null) 
                { 
                    return null;
                }

                // The returned BitmapSource is built before these using blocks dispose the decoded
                // Bitmap and the grabber with its decoder.
                using (var camera = new VideoSampleGrabber(buffer, recording))
                {
                    using (var image = camera.GetSample(snapshotTime))
                    {
                        if (image == null)
                        {
                            return null;
                        }

                        if (scaleDownPicture == false)
                        {
                            return ConvertToBitmapSource(image);
                        }
                        
                        return GetThumbnail(image);
                    }
                }
            }
            catch (InvalidOperationException ex)
            {
                Log.Warn("InvalidOperationException, Failed to get snapshot picture {0}", ex);
                return null;
            }
            catch (COMException ex)
            {
                Log.Warn("COMException, Failed to get snapshot picture {0}", ex);
                return null;
            }
            catch (OutOfMemoryException ex)
            {
                Log.Warn("OutOfMemoryException, Failed to get snapshot picture {0}", ex);
                return null;
            }
            finally
            {
                // Runs on every path, including the early null returns and caught exceptions, so
                // no snapshot leaves its stream running.
                if (stream != null)
                {
                    stream.Stop();
                }
            }
        }

        /// <summary>
        /// Grabs the snapshot asynchronous.
        /// </summary>
        /// <param name="recording">The recording.</param>
        /// <param name="snapshotTime">The snapshot time.</param>
        /// <param name="scaleDownPicture">Do not set to <c>true</c> if <paramref name="recording">recording</paramref> are
        /// used as key (i.e. in a dictionary) as GetHashCode is changed from thread.</param>
        public Task<BitmapSource> GrabSnapshotAsync(RecordingViewModel recording, DateTime snapshotTime, bool scaleDownPicture)
        {
            // The throttler receives a factory rather than a started task, so it decides when the
            // grab begins; the work itself goes through TaskEx.Run.
            return this.taskTrottler.Run(
                () => TaskEx.Run(() => this.GrabSnapshot(recording, snapshotTime, scaleDownPicture)),
                TaskPriority.Normal);
        }

        /// <summary>
        /// Creates the stream manager for distributing images from a media buffer to an image buffer.
        /// </summary>
        /// <param name="recording">The recording.</param>
        private static StreamManager CreateStreamManager(RecordingViewModel recording)
        {
            var serverRegistry = ServiceLocator.Get<Telvonex.ClientCommunication.Servers.IServerInformationService>();
            if (!serverRegistry.Contains(recording.ServerId))
            {
                return null;
            }

            var stream = new StreamManager(TimeSpan.FromSeconds(1)); // set limit for real time
            stream.ShouldBufferRecordingsAhead = false; // disable ahead buffering for snapshots
            // The buffer added here for the recording is the one GrabSnapshot later requests from
            // this manager.
            stream.Start();
            stream.AddBuffer(recording);
            return stream;
        }

        /// <summary>
        /// Convert snapshot to bitmap source. Caller is responsible for disposing the bitmap.
        /// </summary>
        /// <param name="bitmap">The bitmap.</param>
        private static BitmapSource ConvertToBitmapSource(Bitmap bitmap)
        {
            // GetHbitmap creates a GDI bitmap handle that the Bitmap does not own, so it is
            // released with DeleteObject once WPF has built its BitmapSource from it.
            var bitmapPointer = bitmap.GetHbitmap();
            BitmapSource bitmapSource = Imaging.CreateBitmapSourceFromHBitmap(
                    bitmapPointer,
                    IntPtr.Zero,
                    System.Windows.Int32Rect.Empty,
                    BitmapSizeOptions.FromEmptyOptions());
            NativeMethods.DeleteObject(bitmapPointer);
            // Freezing makes the image read-only and usable from threads other than its creator,
            // which matters because GrabSnapshotAsync builds images on a worker.
            bitmapSource.Freeze();

            return bitmapSource;
        }

        private static BitmapSource GetThumbnail(Bitmap snapshot)
        {
            // The resized copy is disposed once converted; the original snapshot stays owned by
            // GrabSnapshot.
            using (var thumbnail = BitmapHelper.ResizeBitmapKeepAspectRatio(snapshot, DefaultSnapshotWidthPixels))
            {
                return ConvertToBitmapSource(thumbnail);
            }
        }
    }
}
