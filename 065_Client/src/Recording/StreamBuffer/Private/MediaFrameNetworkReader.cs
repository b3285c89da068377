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
    /// Reads data from a NetworkStream and transforms it to MediaFrames.
    /// </summary>
    public class MediaFrameNetworkReader : IByteReadFilter
    {
        /// <summary>
        /// Winsock error code compared against SocketException.ErrorCode for a connection reset by
        /// the remote side.
        /// </summary>
        private const int ConnectionClosedByRemoteHost = 10054;

        private readonly MediaStreamClient mediaStreamClient;

        private readonly ILog log = Log.Create();

        private Stream input;

        private TimeSpan readTimeout;

        private bool disposed;

        /// <summary>
        /// Initializes a new instance of the <see cref="MediaFrameNetworkReader"/> class.
        /// </summary>
        /// <param name="address">
        /// The address of the server to stream with.
        /// </param>
        /// <param name="port">
        /// The port of the server to stream with.
        /// </param>
        /// <param name="streamIdentifier">
        /// A string identifying the media stream to read.
        /// </param>
        public MediaFrameNetworkReader(string address, int port, string streamIdentifier)
        {
            this.mediaStreamClient = new MediaStreamClient(address, port, streamIdentifier);
        }

        /// <summary>
        /// Zero means no timeout is applied to the stream, which keeps its own default.
        /// </summary>
        public TimeSpan ReadTimeout
        {
            get
            {
                return this.readTimeout;
            }

            set
            {
                this.readTimeout = value;
            }
        }

        /// <summary>
        /// Opens a network stream for reading from the server and prepares the reader.
        /// </summary>
        public void Start()
        {
            this.log.Debug("Start");
            this.input = mediaStreamClient.ConnectReadStream();
            // Setting must happen before Start; later changes do not reach the already opened
            // stream.
            if (this.readTimeout != TimeSpan.Zero)
            {
                // Stream.ReadTimeout is in whole milliseconds; a value above int.MaxValue
                // milliseconds makes Convert throw an OverflowException.
                this.input.ReadTimeout = Convert.ToInt32(this.readTimeout.TotalMilliseconds);
            }

            this.log.Debug("Started");
        }

        /// <summary>
        /// Closes the input stream.
        /// </summary>
        public void Stop()
        {
            this.log.Debug("Stop");
            // Closing the client disposes it, so this reader cannot be started again on the same
            // client.
            this.mediaStreamClient.Close();
            this.log.Debug("Stopped");
        }

        /// <summary>
        /// Read bytes from input.
        /// </summary>
        /// <param name="buffer">
        /// An array to read data into.
        /// </param>
        /// <param name="offset">
        /// An index in array to store read data.
        /// </param>
        /// <param name="count">
        /// The number of bytes to read.
        /// </param>
        /// <returns>
        /// The number of bytes read.
        /// </returns>
        public int Read(byte[] buffer, int offset, int count)
        {
            Parameter.RequiresNotNull(buffer);
            // Offset and count are checked separately and together so that, with a 10 byte buffer,
            // offset 6 and count 6 are rejected.
            Parameter.Requires(offset >= 0);
            Parameter.Requires(offset <= buffer.Length);
            Parameter.Requires(count >= 0);
            Parameter.Requires(count <= buffer.Length);
            Parameter.Requires(offset + count <= buffer.Length);
            try
            {
                this.log.Trace("before read data from input");
                // Returns at most count bytes and may return fewer; callers must not assume a full
                // buffer.
                var read = this.input.Read(buffer, offset, count);
                this.log.Trace("after read {0} bytes from input", read);
                if (read == 0)
                {
                    this.log.Debug("End of Stream with 0 bytes");
                }

                return read;
            }
            catch (IOException exception)
            {
                var socketException = exception.InnerException as SocketException;
                if (socketException != null)
                {
                    // A reset by the server is reported as a normal end of stream, the same as a
                    // zero byte read; other socket errors are rethrown unchanged.
                    if (socketException.ErrorCode == ConnectionClosedByRemoteHost)
                    {
                        this.log.Debug("End of Stream for exception");
                        return 0;
                    }
                }

                throw;
            }
        }

        /// <summary>
        /// Read bytes from input.
        /// </summary>
        /// <returns>
        /// The bytes read from the connection.
        /// </returns>
        public byte[] Read()
        {
            // At most 8192 bytes per call; the array is then trimmed to the bytes actually read,
            // so an empty array signals end of stream.
            var buffer = new byte[8192];
            var read = this.Read(buffer, 0, buffer.Length);

            Array.Resize(ref buffer, read);
            return buffer;
        }

        /// <summary>
        /// Releases resources used by the <see cref="MediaFrameNetworkReader"/> class.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);

            // This object will be cleaned up by the Dispose method.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases resources used by the <see cref="MediaFrameNetworkReader"/> class.
        /// </summary>
        /// <param name="disposing">
        /// A value indicating whether the class is disposing.
        /// </param>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    this.mediaStreamClient.Dispose();
                }
            }

            // Set outside the check so repeated calls are harmless and the client is disposed at
            // most once.
            this.disposed = true;
        }
    }
}
