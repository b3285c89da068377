namespace Client.Recording.StreamBuffer.Private
{
    using System;
    using System.IO;
    using System.Net.Sockets;

    using Telvonex.Core;
    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;
    using Telvonex.MediaStreaming;

    /// <summary>
    /// Writes data to a NetworkStream from MediaFrames.
    /// </summary>
    public class MediaFrameNetworkWriter : IMediaFrameWriteFilter
    {
        private readonly ILog log = Log.Create();

        private readonly IMediaFrameByteFormat mediaFrameByteFormat;

        private readonly BinaryWriter output;
        /// <summary>
        /// When true, audio and video frames whose start time goes backwards are rejected with a
        /// MediaException.
        /// </summary>
        private readonly bool strictTimestampOrder;

        private bool isEndOfStreamFrameWritten;

        private bool isReceiverStopped;

        private DateTime latestMediaTimestamp;

        /// <summary>
        /// Initializes a new instance of the <see cref="MediaFrameNetworkWriter"/> class.
        /// </summary>
        /// <param name="output">
        /// Stream to write to.
        /// </param>
        /// <param name="mediaFrameByteFormat">
        /// A media frame byte format.
        /// </param>
        /// <param name="strictTimestampOrder">
        /// A value indication whether MediaFrame timestamps must be increasing.
        /// </param>
        internal MediaFrameNetworkWriter(BinaryWriter output, IMediaFrameByteFormat mediaFrameByteFormat, bool strictTimestampOrder = false)
        {
            this.output = output;
            this.mediaFrameByteFormat = mediaFrameByteFormat;
            this.strictTimestampOrder = strictTimestampOrder;
        }

        /// <summary>
        /// Occurs when a receiver of media frames has stopped.
        /// </summary>
        public event EventHandler<EventArgs> ReceiverStopped;

        /// <summary>
        /// Prepares this instance to write media frames.
        /// </summary>
        public void Start()
        {
            this.log.Debug("Start");

            this.isEndOfStreamFrameWritten = false;
            this.isReceiverStopped = false;
            // Start resets all state, so a writer can be reused after a Stop; MinValue lets the
            // first frame pass the order check.
            this.latestMediaTimestamp = DateTime.MinValue;
        }

        /// <summary>
        /// Writes an end of stream media frame, and clears resources used by MediaFrameWriter.
        /// This object is unusable after this method has been called.
        /// </summary>
        public void Stop()
        {
            this.log.Debug("Stop");

            // The end of stream frame is written at most once, whether it came through Write or
            // from here.
            if (!this.isEndOfStreamFrameWritten)
            {
                try
                {
                    var endOfStreamFrame = MediaFrame.CreateEndOfStreamFrame(EndOfStreamDescription.EndOfStream);
                    this.InternalWrite(endOfStreamFrame);
                }
                catch (MediaException mediaException)
                {
                    // A failure to send the end of stream frame is only logged so that Stop itself
                    // does not throw.
                    this.log.Warn("Could not write end of stream frame: {0}", mediaException.Message);
                }
            }

            this.log.Debug("Stopped");
        }

        /// <summary>
        /// Streams the media frame through the network.
        /// </summary>
        /// <param name="mediaFrame">
        /// A media frame to be streamed through the network.
        /// </param>
        public void Write(MediaFrame mediaFrame)
        {
            Parameter.RequiresNotNull(mediaFrame, "mediaFrame");

            if (this.strictTimestampOrder)
            {
                // The check runs before the receiver-stopped test, so out of order frames throw
                // even after the receiver has gone.
                this.ThrowIfDecreasingTimestamp(mediaFrame);
            }

            // Updated only for audio and video frames, the formats the order check covers.
            if (mediaFrame.MajorFormat == MajorFormat.Video ||
                mediaFrame.MajorFormat == MajorFormat.Audio)
            {
                this.latestMediaTimestamp = mediaFrame.StartTime;
            }

            // After a lost connection frames are dropped silently rather than raising more errors.
            if (this.isReceiverStopped)
            {
                this.log.Trace("Ignoring media frame because receiver is stopped.");
                return;
            }

            // Only unusual formats are logged at debug level, keeping per-frame audio, video and
            // alarm traffic out of the log.
            if (mediaFrame.MajorFormat != MajorFormat.Video &&
                mediaFrame.MajorFormat != MajorFormat.Audio &&
                mediaFrame.MajorFormat != MajorFormat.Event)
            {
                this.log.Debug("Sending {0} mediaframe", mediaFrame.MajorFormat);
            }

            this.InternalWrite(mediaFrame);
        }

        /// <summary>
        /// Raises the <see cref="ReceiverStopped"/> event when caught exceptions from writing.
        /// </summary>
        /// <param name="eventArgs">
        /// A <see cref="EventArgs"/> that contains the event data.
        /// </param>
        protected virtual void OnRaiseEvent(EventArgs eventArgs)
        {
            this.RaiseEvent(this.ReceiverStopped, eventArgs);
        }

        protected virtual void OnReceiverStopped(EventArgs e)
        {
            this.RaiseEvent(this.ReceiverStopped, e);
        }

        private void ThrowIfDecreasingTimestamp(MediaFrame mediaFrame)
        {
            // Media frames that are not audio or video ignore the timestamp.
            if (mediaFrame.MajorFormat == MajorFormat.Video ||
                mediaFrame.MajorFormat == MajorFormat.Audio)
            {
                if (mediaFrame.StartTime < this.latestMediaTimestamp)
                {
                    throw new MediaException("Timestamps must be increasing when timestamp order is strict. Found: {0:HH:mm:ss.fffffff}, previous: {1:HH:mm:ss.fffffff}.", mediaFrame.StartTime, this.latestMediaTimestamp);
                }
            }
        }

        private void InternalWrite(MediaFrame mediaFrame)
        {
            this.log.Trace("before write to output {0}", mediaFrame);
            if (mediaFrame.MajorFormat == MajorFormat.EndOfStream)
            {
                // Marked before the write, so a failed write still counts the end of stream frame
                // as written.
                this.isEndOfStreamFrameWritten = true;
            }

            try
            {
                var buffer = this.mediaFrameByteFormat.GetBytes(mediaFrame);
                this.output.Write(buffer);
            }
            catch (IOException ioException)
            {
                var socketException = ioException.InnerException as SocketException;
                if (socketException != null)
                {
                    // Aborted, reset and timed out connections mean the receiver went away: the
                    // writer stops sending and raises ReceiverStopped instead of throwing.
                    switch (socketException.SocketErrorCode)
                    {
                        case SocketError.ConnectionAborted:
                        case SocketError.ConnectionReset:
                        case SocketError.TimedOut:
                            {
                                this.log.Info("Connection closed: {0}", socketException.SocketErrorCode);
                                this.isReceiverStopped = true;
                                this.OnReceiverStopped(new EventArgs());
                                return;
                            }
                    }

                    // Any other socket error, and IO errors without a socket cause, are wrapped in
                    // MediaException for the caller.
                    throw new MediaException("Client connection lost. Socket error: {0}", ioException, socketException.SocketErrorCode);
                }

                throw new MediaException("Client connection lost.", ioException);
            }
            catch (ObjectDisposedException)
            {
                // Writing to a closed output is ignored so late frames after shutdown do not
                // throw.
                this.log.Debug("Ignoring media frame because this instance has been stopped once.");
            }

            this.log.Trace("after write to output {0}", mediaFrame);
        }

        private void RaiseEvent<T>(EventHandler<T> handler, T e) where T : EventArgs
        {
            // The handler is captured as a parameter, so an unsubscribe between the null check and
            // the call cannot cause a NullReferenceException.
            if (handler != null)
            {
                handler(this, e);
            }
        }
    }
}
