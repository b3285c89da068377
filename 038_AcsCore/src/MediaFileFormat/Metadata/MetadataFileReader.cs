/*
 * Reads time-ordered metadata frames from a sequence of recording files, limited to the interval
 * set by SetTimeInterval. The caller sets the interval while Stopped, then calls Start, then calls
 * Read repeatedly. The first Read opens the file that covers the interval start. When a file runs
 * out, the reader asks the stream searcher for the file that covers the moment just after the last
 * dated frame, and continues reading there. The stream ends with an end-of-stream frame when no
 * later file exists, when reading fails, or when a frame reaches or passes the stop time. After
 * that, reads return null until EndStreaming or AbortStreaming resets the reader. All state
 * changes happen under syncRoot.
 */
using System;
using CA.Core.Extensions.System;
using Telvonex.MediaStreaming;
using System.IO;
using Telvonex.MediaStreaming.MediaExceptions;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;

namespace AcsCore.MediaFileFormat.Metadata
{
    /// <summary>
    /// Reads media frames from metadata file.
    /// </summary>
    public class MetadataFileReader : IMetadataFileReader
    {
        /// <summary>
        /// Started lasts from Start until EndStreaming or AbortStreaming, and Read produces file
        /// frames only in this state.
        /// </summary>
        private enum State
        {
            Stopped,
            Started
        }

        private readonly ILog log = Log.Create();
        private readonly object syncRoot = new object();
        private readonly IMetadataStreamSearcher metadataStreamSearcher;

        private bool isDisposed;
        /// <summary>
        /// A null format reader means no file is open. LoadFileReader replaces it together with
        /// metadataBinaryReader, and CloseFileReader clears both.
        /// </summary>
        private MetadataFormatReader metadataFormatReader;
        private BinaryReader metadataBinaryReader;

        private State state;
        /// <summary>
        /// Null means no Read has happened since Start, which tells Read to open the first file.
        /// ReadNextFrame compares this frame's start time with the stop time.
        /// </summary>
        private MediaFrame latestFrame;
        /// <summary>
        /// Start seeds this with the interval start. Afterwards it holds the last frame start time
        /// that is not MinValue, and it is the anchor for finding the next file.
        /// </summary>
        private DateTime latestFrameTime;

        /// <summary>
        /// Both stay at MinValue until SetTimeInterval is called, and InternalEndStreaming sets
        /// them back to MinValue.
        /// </summary>
        private DateTime currentStartTime;
        private DateTime currentStopTime;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="metadataStreamSearcher">the metadata stream searcher.</param>
        public MetadataFileReader(IMetadataStreamSearcher metadataStreamSearcher)
        {
            log.Debug("Constructing");
            Parameter.RequiresNotNull(metadataStreamSearcher, nameof(metadataStreamSearcher));

            this.metadataStreamSearcher = metadataStreamSearcher;
            state = State.Stopped;
            currentStartTime = DateTime.MinValue;
            currentStopTime = DateTime.MinValue;
        }

        /// <summary>
        /// Reads the next media frame.
        /// </summary>
        /// <returns>the next media frame. Returns null if no frame ready to be read. Returns an
        /// end of stream frame if end of stream is reached.</returns>
        public MediaFrame Read()
        {
            ThrowIfDisposed();

            lock (syncRoot)
            {
                // A Read before Start, or after the stream has ended, gets a UserAbort
                // end-of-stream frame instead of an exception.
                if (state != State.Started)
                {
                    return MediaFrame.CreateEndOfStreamFrame(EndOfStreamDescription.UserAbort);
                }

                if (latestFrame is null)
                {
                    if (!LoadFirstFile())
                    {
                        // The error frame is stored so that later reads take the branch below and
                        // return null, which means the failure is reported only once.
                        var frame = MediaFrame.CreateEndOfStreamFrame(EndOfStreamDescription.ReadError);
                        latestFrame = frame;
                        return frame;
                    }
                }
                else if (metadataFormatReader is null)
                {
                    return null;
                }

                var mediaFrame = ReadNextFrame();

                latestFrame = mediaFrame;

                // Frames with a MinValue start time leave latestFrameTime unchanged, so the
                // next-file lookup stays anchored at the last real time.
                if (mediaFrame != null && mediaFrame.StartTime != DateTime.MinValue)
                {
                    latestFrameTime = mediaFrame.StartTime;
                }

                log.Trace("Read {0}", mediaFrame);
                // This check runs after latestFrame has been updated, so if it throws, the
                // rejected frame stays as latestFrame.
                PostCheckFrame(mediaFrame);

                return mediaFrame;
            }
        }

        /// <summary>
        /// Starts reading.
        /// </summary>
        public void Start()
        {
            log.Debug("Start");
            ThrowIfDisposed();

            lock (syncRoot)
            {
                // Start is allowed only from Stopped, so calling Start twice without ending the
                // stream throws.
                if (state != State.Stopped)
                {
                    throw new InvalidOperationException("Cannot start when state is " + state);
                }

                state = State.Started;
                latestFrame = null;
                latestFrameTime = currentStartTime;
            }
        }

        /// <summary>
        /// Ends read streaming gracefully.
        /// </summary>
        public void EndStreaming()
        {
            log.Debug("End streaming");
            InternalEndStreaming();
        }

        /// <summary>
        /// Stop read streaming as fast as possible.
        /// </summary>
        public void AbortStreaming()
        {
            log.Debug("Abort streaming");
            InternalEndStreaming();
        }

        /// <summary>
        /// Sets the time interval files should be opened for reading within.
        /// </summary>
        /// <param name="startTime">the start time of time interval files should be read within.</param>
        /// <param name="stopTime">the stop time of time interval files should be read within.</param>
        public void SetTimeInterval(DateTime startTime, DateTime stopTime)
        {
            log.Debug("Set time interval {0} ({1}) - {2} ({3}). ",
                 startTime.ToDetailedString(), startTime.Kind, stopTime.ToDetailedString(), stopTime.Kind);

            lock (syncRoot)
            {
                // The interval is fixed for the whole pass. InternalEndStreaming clears it, so
                // SetTimeInterval must be called again before each Start.
                if (state != State.Stopped)
                {
                    throw new InvalidOperationException("Cannot set time interval when state is " + state);
                }

                currentStartTime = startTime;
                currentStopTime = stopTime;
            }
        }

        /// <summary>
        /// Gets info about the filter (not the media format).
        /// </summary>
        /// <returns>The filter info.</returns>
#pragma warning disable CA1024 // Use properties where appropriate
        public FilterInfo GetFilterInfo()
#pragma warning restore CA1024 // Use properties where appropriate
        {
            return new FilterInfo(nameof(MetadataFileReader), GetHashCode());
        }

        /// <summary>
        /// Dispose.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Dispose.
        /// </summary>
        /// <param name="disposing">True if disposing.</param>
        protected virtual void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    log.Debug("Disposing");

                    if (metadataBinaryReader != null)
                    {
                        metadataBinaryReader.Close();
                    }
                }
            }

            isDisposed = true;
        }

        private void ThrowIfDisposed()
        {
            if (isDisposed)
            {
                log.Error("Instance is disposed.");
                throw new ObjectDisposedException(string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}", GetType().Name));
            }
        }

        /// <summary>
        /// Returns false when the searcher throws IOException or UnauthorizedAccessException, or
        /// when it returns null. Other exceptions propagate to Read.
        /// </summary>
        private bool LoadFirstFile()
        {
            Stream metadataStream;

            try
            {
                metadataStream = metadataStreamSearcher.GetMetadataStream(currentStartTime);
            }
            catch (IOException e)
            {
                log.Warn("Could not open recording file: {0}", e);
                return false;
            }
            catch (UnauthorizedAccessException e)
            {
                log.Warn("Could not open recording file: {0}", e);
                return false;
            }

            if (metadataStream == null)
            {
                return false;
            }

            LoadFileReader(metadataStream);

            // Makes the format reader skip earlier frames. For example, with a start of 10:00:00
            // and frames at 09:59:58 and 10:00:01, the first frame returned is the one at
            // 10:00:01.
            metadataFormatReader.SetStartTime(currentStartTime);

            return true;
        }

        private void LoadFileReader(Stream metadataStream)
        {
            // Any file that is already open is closed before the next one replaces it.
            CloseFileReader();

            metadataBinaryReader = new BinaryReader(metadataStream);

            metadataFormatReader = new MetadataFormatReader(metadataBinaryReader);
        }

        private void CloseFileReader()
        {
            // The format reader is set to null before the close, so Read treats the stream as
            // ended even if the close throws.
            if (metadataFormatReader != null)
            {
                metadataFormatReader = null;
                metadataBinaryReader.BaseStream.Flush();
                metadataBinaryReader.Close();
                metadataBinaryReader = null;
            }
        }

        private void InternalEndStreaming()
        {
            ThrowIfDisposed();

            lock (syncRoot)
            {
                CloseFileReader();
                state = State.Stopped;
                // Clearing the interval forces the caller to set it again before the next Start.
                currentStartTime = DateTime.MinValue;
                currentStopTime = DateTime.MinValue;
            }
        }

        private MediaFrame ReadNextFrame()
        {
            // A frame exactly at the stop time is the last one allowed. For example, with a stop
            // time of 10:05:00, once the frame at 10:05:00 has been returned, the next call ends
            // the stream without reading.
            if (latestFrame != null && latestFrame.StartTime == currentStopTime)
            {
                CloseFileReader();
                return MediaFrame.CreateEndOfStreamFrame(EndOfStreamDescription.TimeInterval);
            }

            MediaFrame frame;

            try
            {
                frame = metadataFormatReader.GetFrame();
            }
            catch (MediaException e)
            {
                log.Warn("Could not read media frame: {0}", e);

                // A read failure is treated like a file end, so the lookup for a following file is
                // still tried.
                frame = MediaFrame.CreateEndOfStreamFrame(EndOfStreamDescription.EndOfStream);
            }

            // The end of the current file is not yet the end of the stream. Only when the next
            // file also yields end-of-stream, or there is no next file, does the stream stop.
            if (frame.MajorFormat == MajorFormat.EndOfStream)
            {
                frame = ReadWhenEndOfStream();

                if (frame.MajorFormat == MajorFormat.EndOfStream)
                {
                    CloseFileReader();
                    return frame;
                }
            }

            // The first frame past the stop time ends the stream and is not returned. With the
            // default MinValue stop time, any dated frame ends it here.
            if (frame.StartTime > currentStopTime)
            {
                CloseFileReader();
                return MediaFrame.CreateEndOfStreamFrame(EndOfStreamDescription.TimeInterval);
            }

            return frame;
        }

        private MediaFrame ReadWhenEndOfStream()
        {
            try
            {
                Stream metadataStream;

                try
                {
                    // Looks up the file covering the time just after the last frame. SetStartTime
                    // below skips frames already returned, including frames at exactly that time.
                    metadataStream = metadataStreamSearcher.GetMetadataStream(latestFrameTime.AddTicks(1));
                }
                catch (IOException e)
                {
                    // Failing to open the next file gives a ReadError end-of-stream frame, and
                    // ReadNextFrame then closes the reader.
                    return HandleErrorWhenEndOfStream(e);
                }

                if (metadataStream == null)
                {
                    // When there is no later file, the stream ends normally.
                    return MediaFrame.CreateEndOfStreamFrame(EndOfStreamDescription.EndOfStream);
                }

                LoadFileReader(metadataStream);

                metadataFormatReader.SetStartTime(latestFrameTime.AddTicks(1));

                // If the new file holds no frames at or after that time, this returns an
                // end-of-stream frame and ReadNextFrame ends the stream.
                return metadataFormatReader.GetFrame();
            }
            catch (EndOfStreamException e)
            {
                log.Warn("Could not read media frame: {0}", e);
                CloseFileReader();

                return MediaFrame.CreateEndOfStreamFrame(EndOfStreamDescription.EndOfStream);
            }
            catch (MediaException e)
            {
                log.Warn("Could not read media frame: {0}", e);
                CloseFileReader();

                return MediaFrame.CreateEndOfStreamFrame(EndOfStreamDescription.EndOfStream);
            }
        }

        private MediaFrame HandleErrorWhenEndOfStream(Exception e)
        {
            log.Warn($"Could not open subsequent recording file: {e}");
            return MediaFrame.CreateEndOfStreamFrame(EndOfStreamDescription.ReadError);
        }

        private static void PostCheckFrame(MediaFrame mediaFrame)
        {
            // A MinValue start time is exempt from the UTC check.
            if (mediaFrame.StartTime != DateTime.MinValue)
            {
                if (mediaFrame.StartTime.Kind != DateTimeKind.Utc)
                {
                    throw new ParseMediaException($"Invalid start time kind detected. Expected Utc, found: {mediaFrame.StartTime.Kind}");
                }
            }
        }
    }
}
