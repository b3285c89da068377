namespace Client.Recording.StreamBuffer.Private.DiskBuffering
{
    using System;
    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;
    using Telvonex.MediaStreaming;

    /// <summary>
    /// Manages the reading from a server connection and forwarding it to it's <see cref="Output"/>.
    /// </summary>
    public class ServerConnectionReader : IServerConnectionReader
    {
        /// <summary>
        /// Guards start, stop and frame handling, which can run on different threads.
        /// </summary>
        private readonly object syncRoot = new object();
        private readonly IServerConnection serverConnection;
        private IMediaFrameWriteFilter output;
        private bool isStarted;
        private Exception occuredError;
        private bool hasDataFramesArrived;
        private bool isFirstWrite;

        /// <summary>
        /// Initializes a new instance of the <see cref="ServerConnectionReader"/> class.
        /// </summary>
        /// <param name="serverConnection">The <see cref="IServerConnection"/> to manage.</param>
        public ServerConnectionReader(IServerConnection serverConnection)
        {
            this.serverConnection = serverConnection;
            // Subscribed for the reader's lifetime; there is no unsubscribe.
            serverConnection.FrameReceived += this.HandleFrameReceived;
            serverConnection.DownloadCompleted += this.HandleDownloadCompleted;
        }

        /// <summary>
        /// Occurs when the download has completed without being canceled.
        /// </summary>
        public event EventHandler<ServerConnectionReaderCompletedEventArgs> Completed;

        /// <summary>
        /// Occurs when the download has been canceled.
        /// </summary>
        public event EventHandler<EventArgs> Canceled;

        /// <summary>
        /// Occurs when an error has occured when downloading data.
        /// </summary>
        public event EventHandler<ServerConnectionReaderErrorEventArgs> ErrorOccurred;

        /// <summary>
        /// Gets the output to write all downloaded frames to.
        /// </summary>
        public IMediaFrameWriteFilter Output
        {
            get
            {
                return this.output;
            }

            set
            {
                if (this.output != null)
                {
                    // The output can be set only once, so the filter chain cannot be rewired while
                    // a download is in progress.
                    throw new InvalidOperationException("Cannot set the output more than once.");
                }

                this.output = value;
            }
        }

        /// <summary>
        /// Starts the download asyncronously from the server.
        /// </summary>
        /// <param name="sequenceId">The sequence id.</param>
        /// <param name="startTime">The start time.</param>
        /// <param name="stopTime">The stop time.</param>
        /// <param name="position">The position to start from.</param>
        /// <param name="isPositionIncluded">Indicates if the position is to be included in the result or not.</param>
        /// <param name="speedRatio">The speed ratio that the frames should be played at.</param>
        /// <param name="dataRateLimit">The maximum amount of bytes that should be downloaded.</param>
        public void StartDownload(int sequenceId, DateTime startTime, DateTime stopTime, TimeSpan position, bool isPositionIncluded, double speedRatio, uint? dataRateLimit)
        {
            string message;

            lock (this.syncRoot)
            {
                // Logging
                message = "Start downloading sequence: {0}. Start time: {1:yyyy-MM-dd HH:mm:ss.fffffff}, Stop time: {2:yyyy-MM-dd HH:mm:ss.fffffff}, Position: {3} ({4}).";
                Log.Debug(message, sequenceId, startTime, stopTime, position, isPositionIncluded ? "included" : "excluded");

                // Preconditions
                if (this.output == null)
                {
                    throw new InvalidOperationException("Output filter not set.");
                }

                if (this.isStarted)
                {
                    // Only one download at a time; isStarted is cleared only when the connection
                    // reports completion.
                    throw new InvalidOperationException("Already started.");
                }

                // Internal state
                this.isStarted = true;
                this.occuredError = null;
                // Reset per download so the missing-recording check applies to the first frame of
                // each run.
                this.isFirstWrite = true;
                this.hasDataFramesArrived = false;

                try
                {
                    // Start the output, to preload the filter with a Start Frame.
                    this.output.Start();
                }
                catch (MediaException ex)
                {
                    // A failed start is recorded and cancels the download, but the request below
                    // is still sent, so the error surfaces through the completion path.
                    this.HandleOutputWriteException(ex);
                }

                // Server communication
                this.serverConnection.StartDownloadAsyncronously(sequenceId, startTime, stopTime, position, isPositionIncluded, speedRatio, dataRateLimit);
            }
        }

        /// <summary>
        /// Stops the download if it is running.
        /// </summary>
        public void StopDownload()
        {
            lock (this.syncRoot)
            {
                // Returns quietly when nothing is running, so repeated or late stops do nothing.
                if (!this.isStarted)
                {
                    Log.Info("Ignoring stop since download is already completed.");
                    return;
                }

                Log.Info("Stopping download.");

                // Only requests cancellation; Canceled is raised later, from the completion
                // handler.
                this.serverConnection.CancelDownload();
            }
        }

        /// <summary>
        /// Raises the <see cref="Completed"/> event.
        /// </summary>
        /// <param name="e">The <see cref="ServerConnectionReaderCompletedEventArgs"/> instance containing the event data.</param>
        protected virtual void OnCompleted(ServerConnectionReaderCompletedEventArgs e)
        {
            this.RaiseEvent(this.Completed, e);
        }

        /// <summary>
        /// Raises the <see cref="ErrorOccurred"/> event.
        /// </summary>
        /// <param name="e">The <see cref="ServerConnectionReaderErrorEventArgs"/> instance containing the event data.</param>
        protected virtual void OnErrorOccurred(ServerConnectionReaderErrorEventArgs e)
        {
            this.RaiseEvent(this.ErrorOccurred, e);
        }

        /// <summary>
        /// Raises the <see cref="Canceled"/> event.
        /// </summary>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        protected virtual void OnCanceled(EventArgs e)
        {
            this.RaiseEvent(this.Canceled, e);
        }

        /// <summary>
        /// Raises the specified event handler.
        /// </summary>
        /// <typeparam name="T">The EventArgs to send along with the event.</typeparam>
        /// <param name="handler">The handler for the event.</param>
        /// <param name="e">The event arguments.</param>
        private void RaiseEvent<T>(EventHandler<T> handler, T e) where T : EventArgs
        {
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Handles the frame received.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="MediaFrameEventArgs"/> instance containing the event data.</param>
        private void HandleFrameReceived(object sender, MediaFrameEventArgs e)
        {
            lock (this.syncRoot)
            {
                var mediaFrame = e.MediaFrame;

                try
                {
                    // Write errors do not propagate to the connection; they are stored and the
                    // download is canceled.
                    this.WriteToOutput(mediaFrame);
                }
                catch (MissingRecordingException ex)
                {
                    this.HandleOutputWriteException(ex);
                }
                catch (MediaException ex)
                {
                    this.HandleOutputWriteException(ex);
                }
            }
        }

        /// <summary>
        /// Writes the media frame to the output filter.
        /// </summary>
        /// <param name="mediaFrame">The media frame to write.</param>
        /// <exception cref="MissingRecordingException">The first received frame is an error frame.</exception>
        private void WriteToOutput(MediaFrame mediaFrame)            
        {
            // Throw an exception if to stop the write operation, if the first recevied frame is
            // a gap error frame (e.g. there is no file to play).
            if (this.isFirstWrite && mediaFrame.MajorFormat == MajorFormat.EndOfStream && (EndOfStreamDescription)mediaFrame.GetData()[0] == EndOfStreamDescription.NoContentAvailable)
            {
                // An error frame arriving first means nothing is recorded at the start position,
                // which is reported as MissingFile.
                throw new MissingRecordingException();
            }

            this.output.Write(mediaFrame);

            // Cleared only after a successful write, so a failing first write is still treated as
            // the first.
            this.isFirstWrite = false;

            if (mediaFrame.MajorFormat == MajorFormat.Video || mediaFrame.MajorFormat == MajorFormat.Audio)
            {
                // Only video or audio counts as data, so a run with only error or other frames
                // reports no data.
                this.hasDataFramesArrived = true;
            }
        }

        /// <summary>
        /// Handles the output write exception.
        /// </summary>
        /// <param name="error">The error that occured.</param>
        private void HandleOutputWriteException(Exception error)
        {
            Log.Warn(error);
            this.occuredError = error;
            this.serverConnection.CancelDownload();
        }

        /// <summary>
        /// Handles the download completed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="DownloadCompletedEventArgs"/> instance containing the event data.</param>
        private void HandleDownloadCompleted(object sender, DownloadCompletedEventArgs e)
        {
            lock (this.syncRoot)
            {
                // The output is stopped before the events are raised, so handlers see a closed
                // chain and may start a new download.
                this.output.Stop();
                this.isStarted = false;
            }

            // Errors are checked in order: a local write error wins over a download error, which
            // wins over cancellation. The events are raised outside the lock.
            if (this.occuredError != null)
            {
                Log.Warn("File writing error occured. {0}", this.occuredError);

                if (this.occuredError is MissingRecordingException)
                {
                    this.OnErrorOccurred(StreamErrorCode.MissingFile, this.occuredError);
                }
                else if (this.occuredError is MediaException)
                {
                    this.OnErrorOccurred(StreamErrorCode.BufferWriteError, this.occuredError);
                }
                else
                {
                    this.OnErrorOccurred(StreamErrorCode.UnknownError, this.occuredError);
                }
            }
            else if (e.Exception != null)
            {
                Log.Warn("Download error occured. {0}", e.Exception);
                // The stream error code comes from the connection's status at completion time.
                this.OnErrorOccurred(this.serverConnection.RequestStatus, e.Exception);
            }
            else if (e.IsCanceled)
            {
                Log.Debug("Download canceled.");
                this.OnCanceled(EventArgs.Empty);
            }
            else
            {
                Log.Debug("Download completed.");
                this.OnCompleted(new ServerConnectionReaderCompletedEventArgs(this.hasDataFramesArrived));
            }
        }

        /// <summary>
        /// Raises the <see cref="ErrorOccurred"/> event with the specified status and error.
        /// </summary>
        /// <param name="status">The status.</param>
        /// <param name="error">The error.</param>
        private void OnErrorOccurred(StreamErrorCode status, Exception error)
        {
            this.OnErrorOccurred(new ServerConnectionReaderErrorEventArgs(status, error));
        }
    }
}
