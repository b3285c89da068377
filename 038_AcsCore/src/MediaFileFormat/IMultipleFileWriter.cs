namespace AcsCore.MediaFileFormat
{
    using System;
    using Telvonex.MediaStreaming;

    /// <summary>
    ///     Defines a media format writer which writes a media stream into media filse of a given size.
    /// </summary>
    /// <remarks>
    ///     The interface is intended for writing a media stream to file(s) on a file system. The file writer executes using a worker thread.
    ///     Therefore it is necessary to <see cref="IDisposable.Dispose" /> the writer to avoid memory leaks.
    /// </remarks>
    public interface IMultipleFileWriter : IFlushableMediaFrameWriteFilter
    {
        /// <summary>
        ///     Event raised when the stream has closed.
        /// </summary>
        event EventHandler<StreamClosedEventArgs> StreamClosed;

        /// <summary>
        ///     Event raised when file writing has started.
        /// </summary>
        event EventHandler<FileWritingStartedEventArgs> FileWritingStarted;
 
        /// <summary>
        ///     Event raised when recording has stopped.
        /// </summary>
        event EventHandler<FileWritingStoppedEventArgs> FileWritingStopped;

        /// <summary>
        ///     Event raised when file writer has closed and written everything to file.
        /// </summary>
        event EventHandler<FileClosedEventArgs> FileClosed;

        /// <summary>
        ///     Event raised before a frame is being written to file.
        /// </summary>
        event EventHandler<FrameWritingBeginEventArgs> FrameWritingBegin;

        /// <summary>
        ///     Event raised after a frame has been written to file.
        /// </summary>
        /// <remarks>
        ///     Frames may be not added to the file due to rate limiting or split filtering.
        /// </remarks>
        event EventHandler<EventArgs> FrameWritingEnd;

        /// <summary>
        ///     Disposes resources specific to the file writer.
        /// </summary>
        void Dispose();
    }
}
