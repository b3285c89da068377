using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Telvonex.MediaStreaming;
using Client.Recording.StreamBuffer.Private;

namespace Client.Recording.StreamBuffer
{
    /// <summary>
    /// Buffers one recording for playback and hands out frames by position, forward or backward.
    /// </summary>
    public interface IStreamBuffer
    {
        event EventHandler<BufferLevelEventArgs> BufferLevelChanged;
        event EventHandler<StreamErrorEventArgs> StreamError;
        event EventHandler<FrameTamperedEventArgs> FrameTampered;

        [SuppressMessage("Microsoft.Design", "CA1056:UriPropertiesShouldNotBeStrings",
            Justification = "This is only a part of the URI, therefore not suitable for a Uri object.")]
        string UriToken { get; }

        DateTime StartTime { get; }
        DateTime StopTime { get; }

        /// <summary>
        /// Returns a position whose Offset tells how far the found frame is from the requested
        /// offset.
        /// </summary>
        IPosition RequestTimePosition(TimeSpan offset, bool useQualityControl = false);

        /// <summary>
        /// Both readers take a position from RequestTimePosition and return a list, since one step
        /// may yield several frames.
        /// </summary>
        IList<MediaFrame> GetNextFrame(IPosition position);
        IList<MediaFrame> GetPreviousFrame(IPosition position);

        IList<MediaFrame> GetHeaderFrames(IPosition position);

        /// <summary>
        /// Lists the time spans already buffered, for example to show buffer progress.
        /// </summary>
        IList<BufferedRange> GetBufferedRanges();
        /// <summary>
        /// Starts fetching around a time before it is read, so playback after a seek does not wait.
        /// </summary>
        void PrepareBufferingForPosition(DateTime position);
        void FlushBuffer();
        void Start();
        void Stop();

        /// <summary>
        /// Tell the buffer that the element using it has finished reading.
        /// This means that the reader no longer holds a lock on the buffer file which allows the file to be deleted
        /// sooner in order to limit disk usage.
        /// </summary>
        void FinishedReading(IPosition position);
        /// <summary>
        /// Halts fetching without dropping what is already buffered.
        /// </summary>
        void PauseBuffering();
    }
}
