namespace Client.Recording.StreamBuffer.Private.DiskBuffering
{
    using System;
    using Telvonex.Core.Contracts;

    /// <summary>
    /// Provides the properties for the ServerConnectionReader.ErrorOccurred event.
    /// </summary>
    public class ServerConnectionReaderErrorEventArgs : EventArgs
    {
        /// <summary>
        /// Set to MissingFile, BufferWriteError or UnknownError for local write failures, otherwise
        /// to the connection's request status.
        /// </summary>
        private readonly StreamErrorCode requestStatus;
        private readonly Exception error;

        /// <summary>
        /// Initializes a new instance of the <see cref="ServerConnectionReaderErrorEventArgs"/> class.
        /// </summary>
        /// <param name="requestStatus">The request status.</param>
        /// <param name="error">The error.</param>
        public ServerConnectionReaderErrorEventArgs(StreamErrorCode requestStatus, Exception error)
        {
            this.requestStatus = requestStatus;
            this.error = error;
        }

        /// <summary>
        /// Gets the error that caused the event.
        /// </summary>
        public Exception Error
        {
            get
            {
                return this.error;
            }
        }

        /// <summary>
        /// Gets the status of the request for recordings.
        /// </summary>
        public StreamErrorCode RequestStatus
        {
            get
            {
                return this.requestStatus;
            }
        }
    }
}
