using System;
using System.Runtime.CompilerServices;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.MediaStreaming;
using Telvonex.MediaStreaming.MediaExceptions;

namespace AcsCore.MediaStreaming
{
    /// <summary>
    /// Filter that reads data spans using a buffering read strategy. Depends on
    /// <see cref="IByteReadFilter"/> for reading of bytes.
    /// </summary>
    public class BufferingDataSpanReader : IDataSpanReadFilter
    {
        private readonly long minimumReadBufferLength;
        private IByteReadFilter input;
        private readonly ILog log = Log.Create();

        private uint readBufferContentIndex;
        private uint readBufferEmptyIndex;
        private byte[] readBuffer;

        /// <summary>
        /// Initialize an instance of a <see cref="BufferingDataSpanReader"/>.
        /// </summary>
        /// <param name="minimumReadBufferLength">
        /// The filter will use a read buffer with at least this byte length.
        /// </param>
        public BufferingDataSpanReader(uint minimumReadBufferLength = 0)
        {
            this.log.Debug($"Constructing reader, buffer length: {minimumReadBufferLength}");
            this.minimumReadBufferLength = minimumReadBufferLength;
        }

        /// <summary>
        /// Sets the input to use when reading from this filter.
        /// </summary>
        public IByteReadFilter Input
        {
            get => this.input;

            set
            {
                Parameter.RequiresNotNull(value);
                Asserter.Requires(this.input == null, "Input filter already set.");
                this.input = value;
            }
        }

        /// <summary>
        /// Bytes filled from input but not yet handed out; stays non-negative while content index
        /// never passes empty index.
        /// </summary>
        private uint AvailableLength => this.readBufferEmptyIndex - this.readBufferContentIndex;

        /// <summary>
        /// Prepare for reading data.
        /// </summary>
        public void Start()
        {
            Asserter.Requires(this.input != null, "Missing input filter.");
            this.log.Debug("Start");

            this.input.Start();

            this.readBuffer = new byte[0];
            this.readBufferContentIndex = 0;
            this.readBufferEmptyIndex = 0;
        }

        /// <summary>
        /// Read the specified number of bytes from the filter's buffer if possible; otherwise wait for more bytes.
        /// Throws <see cref="EndOfMediaException"/> when trying to read more but the input has no more bytes
        /// available.
        /// </summary>
        /// <returns>Read value.</returns>
        /// <exception cref="EndOfMediaException">No data read because there are no more bytes available.</exception>
        public DataSpan Read(uint length)
        {
            this.log.Trace($"Read {length} bytes");
            Asserter.Requires(this.readBuffer != null, "Filter is not started.");

            // Fast path: the request fits between the read position and the end of the current
            // buffer, so bytes already buffered plus what is filled in place form one contiguous
            // span and no reallocation is needed.
            if (length <= this.readBuffer.Length - this.readBufferContentIndex)
            {
                return this.ReadSingleSpan(length);
            }

            // Nothing unread remains, so the old buffer can be dropped and a new one sized for the
            // request; spans handed out earlier keep referencing the old array.
            if (this.AvailableLength == 0)
            {
                this.AllocateReadBuffer(length);
                return this.ReadSingleSpan(length);
            }

            // The unread tail of the old buffer becomes the first span; it must be captured before
            // AllocateReadBuffer replaces readBuffer and resets the indexes.
            var firstSpan = new ByteArraySpan(this.readBuffer, this.readBufferContentIndex, this.AvailableLength);

            // Only the shortfall goes into the new buffer, e.g. 10 requested with 4 unread gives a
            // second span of 6 bytes.
            var secondSpanLength = length - this.AvailableLength;

            this.AllocateReadBuffer(secondSpanLength);
            this.FillReadBuffer(secondSpanLength);

            var secondSpan = new ByteArraySpan(this.readBuffer, this.readBufferContentIndex, secondSpanLength);

            readBufferContentIndex += secondSpanLength;

            return new DataSpan(new[] { firstSpan, secondSpan });
        }

        private void AllocateReadBuffer(uint length)
        {
            // Allocation is at least minimumReadBufferLength, so small reads are served from one
            // larger block, e.g. minimum 4096 and request 100 allocates 4096.
            this.readBuffer = new byte[this.GetAllocationSize(length)];
            this.readBufferContentIndex = 0;
            this.readBufferEmptyIndex = 0;
        }

        private DataSpan ReadSingleSpan(uint length)
        {
            FillReadBuffer(length);

            var span = new ByteArraySpan(this.readBuffer, this.readBufferContentIndex, length);

            this.readBufferContentIndex += length;

            return span;
        }

        private void FillReadBuffer(uint length)
        {
            // Loops because the input may return fewer bytes than asked; it fills as much free
            // space as is left in the buffer, not just the missing count.
            while (this.AvailableLength < length)
            {
                var readCount = (uint) this.input.Read(this.readBuffer, (int) this.readBufferEmptyIndex,
                    this.readBuffer.Length - (int) this.readBufferEmptyIndex);

                if (readCount == 0)
                {
                    // Replacing the buffer with an empty one discards partial data, so a later
                    // Read after the exception starts empty rather than reusing stale indexes.
                    this.readBuffer = new byte[0];
                    throw new EndOfMediaException($"No more data available.");
                }

                this.readBufferEmptyIndex += readCount;
            }
        }

        private long GetAllocationSize(uint requiredSize) =>
            Math.Max(requiredSize, this.minimumReadBufferLength);
    }
}
