using System;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.MediaStreaming;

namespace AcsCore.MediaStreaming
{
    /// <summary>
    /// Method that provides read data from source. Returns number of bytes read.
    /// </summary>
    /// <remarks>
    /// Reading of available data may return 0 bytes read. Only
    /// <see cref="ISourceFilter.EndStreaming"/> can guarantee the end of data from this callback.
    /// </remarks>
    /// <exception cref="Telvonex.MediaStreaming.MediaException">
    /// Thrown when reading of data fail.
    /// </exception>
    public delegate int SourceReader(byte[] buffer, int offset, int count);

    /// <summary>
    /// A source filter that provides an <see cref="IByteReadFilter"/> interface based on callbacks.
    /// </summary>
    public class SourceReadFilter : IByteReadFilter, ISourceFilter
    {
        /// <summary>
        /// Buffer size for the parameterless Read; at most this many bytes come back from one call.
        /// </summary>
        private const long DefaultReadBufferLength = 16 * 1024;

        private readonly SourceReader sourceReader;
        private readonly Action endStreaming;
        private readonly Action abortStreaming;
        private bool hasEndedStreaming;
        private readonly ILog log = Log.Create();

        /// <summary>
        /// Initialize an instance of a <see cref="SourceReadFilter"/> class.
        /// </summary>
        /// <param name="sourceReader">
        /// Action that is invoked when reading of source data is triggered.
        /// </param>
        /// <param name="endStreaming">
        /// Action that is invoked when operation <see cref="EndStreaming"/> is performed.
        /// </param>
        /// <param name="abortStreaming">
        /// Action that is invoked when operation <see cref="AbortStreaming"/> is performed.
        /// </param>
        public SourceReadFilter(
            SourceReader sourceReader,
            Action endStreaming = null,
            Action abortStreaming = null)
        {
            Parameter.RequiresNotNull(sourceReader);

            this.log.Debug($"Constructing");

            this.sourceReader = sourceReader;
            this.endStreaming = endStreaming;
            this.abortStreaming = abortStreaming;
        }

        /// <summary>
        /// Starts the filter.
        /// </summary>
        public void Start()
        {
            this.log.Debug("Start");
            this.hasEndedStreaming = false;
        }

        /// <summary>
        /// Read from the 'source' by calling the provided callback.
        /// </summary>
        /// <param name="buffer">
        /// The buffer to read the data into.
        /// </param>
        /// <param name="offset">
        /// The byte offset in buffer at which to begin reading.
        /// </param>
        /// <param name="count">
        /// The maximum number of bytes to read.
        /// </param>
        /// <returns>
        /// Amount of bytes actually read.
        /// </returns>
        /// <remarks>
        /// Return 0 as an indication that no data is currently available if
        /// <see cref="ISourceFilter.EndStreaming"/> has not been initiated.
        /// </remarks>
        public int Read(byte[] buffer, int offset, int count)
        {
            // After EndStreaming the callback is never invoked again, and 0 is returned as end of
            // data.
            if (this.hasEndedStreaming)
            {
                return 0;
            }

            int readCount;
            try
            {
                readCount = this.sourceReader(buffer, offset, count);
            }
            catch (MediaException)
            {
                throw;
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                throw new MediaException(e, "Could not read data from source.");
            }

            this.log.Trace($"{readCount} bytes were read from source");

            return readCount;
        }

        /// <summary>
        /// Read from the 'source' by calling the provided callback.
        /// </summary>
        /// <returns>
        /// Read bytes.
        /// </returns>
        public byte[] Read()
        {
            var buffer = new byte[DefaultReadBufferLength];
            var readCount = this.Read(buffer, 0, buffer.Length);

            // Trims the result to the bytes actually read; a read of 0 yields an empty array.
            var readBuffer = new byte[readCount];
            Array.Copy(buffer, readBuffer, readCount);
            return readBuffer;
        }

        /// <summary>
        /// End streaming of media. No more media items will be returned after this operation and it will guarantee
        /// no more data read from callbacks.
        /// </summary>
        public void EndStreaming()
        {
            this.log.Debug("End streaming");
            // The flag is set before the callback runs, so reads made during or after the callback
            // already return 0.
            this.hasEndedStreaming = true;
            this.endStreaming?.Invoke();
        }

        /// <summary>
        /// Abort streaming of media. No more media items will be returned after this operation but there is no guarantee
        /// of no more data read.
        /// </summary>
        public void AbortStreaming()
        {
            this.log.Debug("Abort streaming");
            // Unlike EndStreaming this sets no flag, so Read keeps calling the source callback
            // afterwards.
            this.abortStreaming?.Invoke();
        }
    }
}
