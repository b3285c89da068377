using System;

namespace Client.Recording.StreamBuffer.Private.DiskBuffering
{
    /// <summary>
    /// Owns the buffer files of one stream, fetching them and keeping their disk use known.
    /// </summary>
    public interface IBufferFileManager
    {
        event EventHandler<RemovingBufferFileEventArgs> RemovingBufferFile;
        event EventHandler<EventArgs> BufferLevelChanged;
        event EventHandler<DiskUsageChangedEventArgs> DiskUsageChanged;
        /// <summary>
        /// Passes on download errors from the server reader to the stream buffer.
        /// </summary>
        event EventHandler<ServerConnectionReaderErrorEventArgs> ServerConnectionReaderError;

        BufferLevel BufferLevel { get; }
        long DiskUsage { get; }
        int BufferedFileCount { get; }

        /// <summary>
        /// The playback speed affects how quickly and at what rate segments are fetched.
        /// </summary>
        double SpeedRatio { get; set; }

        void Add(BufferFile file);
        /// <summary>
        /// Each lookup takes the same minDataRateLimit, because a file counts as buffered only at
        /// that quality or better.
        /// </summary>
        BufferFile GetFile(DateTime position, uint? minDataRateLimit);
        BufferFile GetNextFile(BufferFile bufferFile, uint? minDataRateLimit);
        BufferFile GetPreviousFile(BufferFile bufferFile, uint? minDataRateLimit);

        void PrepareBuffering(DateTime position, uint? minDataRateLimit);
        void StopBuffering();
        /// <summary>
        /// Returns false when no file could be removed, so the disk limit is still exceeded.
        /// </summary>
        bool RemoveLeastCriticalBufferFiles();
        void Start();
        void Stop();

        /// <summary>
        /// Tell the buffer that the element using it has finished reading.
        /// This means that the reader no longer holds a lock on the buffer file which allows the file to be deleted
        /// sooner in order to limit disk usage.
        /// </summary>
        void FinishedReading();
    }
}
