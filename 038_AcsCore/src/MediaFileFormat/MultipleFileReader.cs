/*
 * Reads media frames from a chain of recording files as if they were one stream limited to a start
 * and stop time. A caller sets the interval with SetTimeInterval while stopped, calls Start, then
 * calls Read repeatedly. The first Read asks the searcher for the file pair at the start time.
 * Later reads go through a FileFormatReader built over that pair's index and media streams. When
 * one file ends, the searcher is asked for the continuing pair, and reading carries on only if the
 * new file's media type frame equals the current one. Failures and the stop time become
 * end-of-stream frames that close the readers.
 */
namespace AcsCore.MediaFileFormat
{
    using System;
    using System.Collections.Generic;
    using System.IO;

    using CA.Core;

    using AcsCore.MediaFileFormat.Index;

    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;
    using Telvonex.MediaStreaming;
    using CA.Core.Extensions.System;

    /// <summary>
    /// Read, Start, SetTimeInterval, EndStreaming, AbortStreaming and both request flags take
    /// syncRoot, so a frame read never overlaps a reader swap or a state change.
    /// </summary>
    public class MultipleFileReader : IMediaFrameReader
    {
        private readonly ILog log = Log.Create(new Telvonex.Core.Logging.Private.DummyParameter());
        private readonly object syncRoot = new object();
        private readonly IRecordingStreamSearcher recordingStreamSearcher;
        private readonly ITelvonexMediaTypeService telvonexMediaTypeService;
        private readonly IMediaFileFormatHandler mediaFileFormatHandler;
        private readonly MediaFrameDataRateLimiter videoDataRateLimiter;
        private readonly MediaFrameRateLimiter videoFrameRateLimiter;

        private bool isDisposed;

        /// <summary>
        /// Stays Stopped until Start and goes back to Stopped through EndStreaming or
        /// AbortStreaming; while Stopped, Read hands out a UserInitiated end-of-stream frame and
        /// touches no file.
        /// </summary>
        private State state;

        /// <summary>
        /// These five reader fields are set and cleared together by LoadFileReaders and
        /// CloseFileReaders; a null fileFormatReader means no file is open.
        /// </summary>
        private FileFormatReader fileFormatReader;
        private BinaryReader mediaBinaryReader;
        private IMediaFormatReader mediaFormatReader;
        private BinaryReader indexBinaryReader;
        private IIndexFormatReader indexFormatReader;

        private bool isVideoRequested;
        private bool isAudioRequested;

        /// <summary>
        /// Holds the last MediaType frame read, so that the first frame of a continuing file can be
        /// compared with it.
        /// </summary>
        private MediaFrame currentMediaType;

        /// <summary>
        /// Null right after Start, which tells Read to load the first file; afterwards it holds the
        /// last returned frame, end-of-stream frames included.
        /// </summary>
        private MediaFrame latestFrame;

        /// <summary>
        /// Start time of the last frame that carried a real time; this is the point from which the
        /// continuing recording is searched.
        /// </summary>
        private DateTime latestFrameTime;
        private DateTime currentStartTime;
        private DateTime currentStopTime;

        private StartPosition requestedStartPosition;

        public MultipleFileReader(
            IRecordingStreamSearcher recordingStreamSearcher,
            ITelvonexMediaTypeService telvonexMediaTypeService,
            IMediaFileFormatHandler mediaFileFormatHandler,
            MediaFrameDataRateLimiter videoDataRateLimiter = null,
            MediaFrameRateLimiter videoFrameRateLimiter = null)
        {
            // Only the searcher is checked; the limiters default to null and are handed unchanged
            // to each FileFormatReader.
            Parameter.RequiresNotNull(recordingStreamSearcher);

            this.log.Debug("Constructing");

            this.state = State.Stopped;

            this.recordingStreamSearcher = recordingStreamSearcher;
            this.telvonexMediaTypeService = telvonexMediaTypeService;
            this.mediaFileFormatHandler = mediaFileFormatHandler;

            this.videoDataRateLimiter = videoDataRateLimiter;
            this.videoFrameRateLimiter = videoFrameRateLimiter;

            // Both streams start requested, and the setters below keep at least one of them
            // requested.
            this.isVideoRequested = true;
            this.isAudioRequested = true;

            this.currentStartTime = DateTime.MinValue.ToUniversalTime();
            this.currentStopTime = DateTime.MaxValue.ToUniversalTime();
        }

        public bool IsVideoRequested
        {
            get
            {
                this.CheckIsDisposed();
                lock (this.syncRoot)
                {
                    return this.isVideoRequested;
                }
            }
            set
            {
                this.CheckIsDisposed();
                lock (this.syncRoot)
                {
                    // Any change to the video flag is refused while audio is off, so the two flags
                    // can never both be false; with audio false, even setting video to true
                    // throws.
                    if (!this.isAudioRequested)
                    {
                        throw new InvalidOperationException("Video or audio must be requested.");
                    }
                    this.isVideoRequested = value;
                    // An open reader gets the new flag at once; readers for later files copy it in
                    // LoadFileReaders.
                    if (this.fileFormatReader != null)
                    {
                        this.fileFormatReader.IsVideoRequested = this.isVideoRequested;
                    }
                }
            }
        }

        public bool IsAudioRequested
        {
            get
            {
                this.CheckIsDisposed();
                lock (this.syncRoot)
                {
                    return this.isAudioRequested;
                }
            }
            set
            {
                this.CheckIsDisposed();
                lock (this.syncRoot)
                {
                    // Same rule as the video setter, seen from the audio side.
                    if (!this.isVideoRequested)
                    {
                        throw new InvalidOperationException("Video or audio must be requested.");
                    }
                    this.isAudioRequested = value;
                    if (this.fileFormatReader != null)
                    {
                        this.fileFormatReader.IsAudioRequested = this.isAudioRequested;
                    }
                }
            }
        }

        public MediaFrame Read()
        {
            this.CheckIsDisposed();

            lock (this.syncRoot)
            {
                if (this.state != State.Started)
                {
                    return MediaFrame.CreateEndOfStreamFrame(EndOfStreamDescription.UserInitiated);
                }

                // After a failed first load, latestFrame holds the NoContentAvailable frame, so
                // the next Read skips loading, finds fileFormatReader null and returns null. The
                // same null comes back after any call that ended the stream and closed the
                // readers.
                if (latestFrame == null)
                {
                    if (!this.LoadFirstFile())
                    {
                        this.log.Debug($"Failed to load first file");
                        var endOfStreamFrame = MediaFrame.CreateEndOfStreamFrame(EndOfStreamDescription.NoContentAvailable);
                        this.latestFrame = endOfStreamFrame;
                        return endOfStreamFrame;
                    }
                }
                else if (fileFormatReader == null)
                {
                    this.log.Debug($"Failed to read frame: file reader was not created");
                    return null;
                }

                MediaFrame mediaFrame = this.ReadNextFrame();
                this.latestFrame = mediaFrame;

                // Frames whose start time is MinValue leave latestFrameTime as it was, so the
                // continuation search keeps the last real time.
                if ((mediaFrame != null) && (mediaFrame.StartTime != DateTime.MinValue))
                {
                    this.latestFrameTime = mediaFrame.StartTime;
                }

                this.log.Trace("Read {0}", mediaFrame);

                // ReadNextFrame never returns null, so the check always gets a frame.
                PostCheckFrame(mediaFrame);

                return mediaFrame;
            }
        }

        public void Start()
        {
            this.log.Debug("Start");

            this.CheckIsDisposed();
            lock (this.syncRoot)
            {
                if (this.state != State.Stopped)
                {
                    throw new InvalidOperationException("Cannot start when state is " + this.state);
                }
                this.state = State.Started;
                this.latestFrame = null;
                // Seeding latestFrameTime with the interval start means a file that ends before
                // any timed frame makes the search resume from the start time.
                this.latestFrameTime = this.currentStartTime;
                this.currentMediaType = null;
            }
        }

        public void EndStreaming()
        {
            this.log.Debug("End streaming");
            this.InternalEndStreaming();
        }

        public void AbortStreaming()
        {
            this.log.Debug("Abort streaming");
            this.InternalEndStreaming();
        }

        /// <summary>
        /// The flags are read here without the lock.
        /// </summary>
        public FilterInfo GetFilterInfo()
        {
            return new FilterInfo(
                nameof(MultipleFileReader),
                this.GetHashCode(),
                new Dictionary<string, string>
                {
                    { nameof(this.isVideoRequested), $"{this.isVideoRequested}" },
                    { nameof(this.isAudioRequested), $"{this.isAudioRequested}" },
                });
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Allowed only while Stopped. A null stop time, or one at MaxValue, keeps the current stop
        /// time. That is MaxValue after construction or after ending, unless an earlier call in the
        /// same stopped period set one.
        /// </summary>
        public void SetTimeInterval(DateTime startTime, DateTime? stopTime, StartPosition startPosition = StartPosition.BeforeOrAtStartTime)
        {
            this.log.Debug(
                "Set time interval {0} ({1}) - {2} ({3}). Position: {4}", 
                startTime.ToDetailedString(),
                startTime.Kind,
                stopTime?.ToDetailedString(),
                stopTime?.Kind,
                StartPositionConverter.ToText(startPosition));

            lock (this.syncRoot)
            {
                if (this.state != State.Stopped)
                {
                    throw new InvalidOperationException("Cannot set time interval when state is " + this.state);
                }

                this.requestedStartPosition = startPosition;
                this.currentStartTime = startTime;
                if (stopTime != null && stopTime < DateTime.MaxValue)
                {
                    this.currentStopTime = stopTime.Value;
                }
            }
        }

        /// <summary>
        /// Closes the binary readers but leaves the fields as they are. isDisposed is set even when
        /// disposing is false, and afterwards every call that runs CheckIsDisposed throws.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.isDisposed)
            {
                if (disposing)
                {
                    this.log.Debug("Disposing");

                    if (this.mediaBinaryReader != null)
                    {
                        this.mediaBinaryReader.Close();
                    }

                    if (this.indexBinaryReader != null)
                    {
                        this.indexBinaryReader.Close();
                    }
                }
            }
            this.isDisposed = true;
        }

        /// <summary>
        /// Frames with a MinValue start time carry no time and pass unchecked; any other start time
        /// must be UTC or the frame is rejected with a TimeMediaException.
        /// </summary>
        private static void PostCheckFrame(MediaFrame mediaFrame)
        {
            if (mediaFrame.StartTime != DateTime.MinValue)
            {
                if (mediaFrame.StartTime.Kind != DateTimeKind.Utc)
                {
                    throw new Telvonex.MediaStreaming.MediaExceptions.TimeMediaException(
                        $"Invalid start time kind detected. Expected Utc, found: {mediaFrame.StartTime.Kind}");
                }
            }
        }

        /// <summary>
        /// Turns a failed search for the next file into NoContentAvailable rather than the
        /// NoMoreContentAvailable used for other endings.
        /// </summary>
        private MediaFrame HandleErrorWhenEndOfStream(Exception e)
        {
            this.log.Warn($"Could not open subsequent recording file: {e}");
            return MediaFrame.CreateEndOfStreamFrame(EndOfStreamDescription.NoContentAvailable);
        }

        private void CheckIsDisposed()
        {
            if (this.isDisposed)
            {
                this.log.Error("Object is disposed.");
                throw new ObjectDisposedException(GetType().Name);
            }
        }

        /// <summary>
        /// Returns false when the searcher throws an IO or access error or finds no pair at the
        /// start time. Otherwise it opens the readers and positions them at the start time
        /// according to the requested start position.
        /// </summary>
        private bool LoadFirstFile()
        {
            RecordingStreamPair recordingStreamPair;
            try
            {
                recordingStreamPair = this.recordingStreamSearcher.TryGetRecordingStreamPair(this.currentStartTime);
            }
            catch (IOException e)
            {
                this.log.Warn("Could not open recording file: {0}", e);
                return false;
            }
            catch (UnauthorizedAccessException e)
            {
                this.log.Warn("Could not open recording file: {0}", e);
                return false;
            }

            if (recordingStreamPair == null)
            {
                return false;
            }

            this.LoadFileReaders(recordingStreamPair);

            this.fileFormatReader.SetStartTime(this.currentStartTime, this.requestedStartPosition);

            return true;
        }

        private MediaFrame ReadNextFrame()
        {
            // The stop time is inclusive. With a stop of 10:00:05, a frame starting exactly then
            // is returned, and the next call ends with SegmentEnded without reading further.
            if ((latestFrame != null) && (latestFrame.StartTime == currentStopTime))
            {
                this.log.Debug($"Reached EOS");
                this.LoadFileReaders(null);
                return MediaFrame.CreateEndOfStreamFrame(EndOfStreamDescription.SegmentEnded);
            }

            MediaFrame mediaFrame;
            try
            {
                // Read errors and a null frame all close the readers and end the stream with
                // NoMoreContentAvailable, so the next Read returns null.
                mediaFrame = this.fileFormatReader.Read();
            }
            catch (EndOfStreamException e)
            {
                this.log.Warn($"Could not read media frame. Time of last frame: {latestFrameTime.ToDetailedString()}\n{e}");
                this.LoadFileReaders(null);
                return MediaFrame.CreateEndOfStreamFrame(EndOfStreamDescription.NoMoreContentAvailable);
            }
            catch (MediaException e)
            {
                this.log.Warn($"Could not read media frame. Time of last frame: {latestFrameTime.ToDetailedString()}\n{e}");
                this.LoadFileReaders(null);
                return MediaFrame.CreateEndOfStreamFrame(EndOfStreamDescription.NoMoreContentAvailable);
            }

            if (mediaFrame == null)
            {
                this.log.Debug("No frame read.");
                this.LoadFileReaders(null);
                return MediaFrame.CreateEndOfStreamFrame(EndOfStreamDescription.NoMoreContentAvailable);
            }

            if (mediaFrame.MajorFormat == MajorFormat.MediaType)
            {
                this.currentMediaType = mediaFrame;
            }
            else if (mediaFrame.MajorFormat == MajorFormat.EndOfStream)
            {
                // The end of one file is not the end of the stream; ReadWhenEndOfStream tries to
                // continue into the next file and returns a real frame or a final end-of-stream
                // frame.
                mediaFrame = this.ReadWhenEndOfStream();
                if (mediaFrame.MajorFormat == MajorFormat.EndOfStream)
                {
                    this.LoadFileReaders(null);
                    return mediaFrame;
                }
            }

            // This check also covers the first frame taken from a continuing file. A frame
            // starting after the stop time, such as 10:00:06 against a 10:00:05 stop, is dropped
            // and the segment ends.
            if (mediaFrame.StartTime > this.currentStopTime)
            {
                this.log.Debug($"Reached EOS");
                this.LoadFileReaders(null);
                return MediaFrame.CreateEndOfStreamFrame(EndOfStreamDescription.SegmentEnded);
            }

            return mediaFrame;
        }

        /// <summary>
        /// Searches for the pair that continues from latestFrameTime up to the stop time and
        /// replaces the current readers with it. The new file's first frame must equal
        /// currentMediaType, or the stream ends. The frame after it is returned, with one leading
        /// Discontinuity frame skipped.
        /// </summary>
        private MediaFrame ReadWhenEndOfStream()
        {
            try
            {
                RecordingStreamPair recordingStreamPair;
                try
                {
                    recordingStreamPair = this.recordingStreamSearcher.TryGetContinuedRecordingStreamPair(this.latestFrameTime, this.currentStopTime);
                }
                catch (IOException e)
                {
                    // Only an IOException from the search is caught here; it becomes
                    // NoContentAvailable.
                    return this.HandleErrorWhenEndOfStream(e);
                }

                // Called before the null check, so when no continuing pair exists the old readers
                // are still closed.
                this.LoadFileReaders(recordingStreamPair);
                if (recordingStreamPair == null)
                {
                    return MediaFrame.CreateEndOfStreamFrame(EndOfStreamDescription.NoMoreContentAvailable);
                }

                MediaFrame mediaFrame = this.fileFormatReader.Read();
                // A continuing file must begin with the same media type frame as the current one,
                // so that downstream consumers never see a format change inside one stream.
                if (!this.currentMediaType.Equals(mediaFrame))
                {
                    this.log.Debug("Ending stream because media type {0} has different content than {1}", mediaFrame, this.currentMediaType);
                    this.LoadFileReaders(null);
                    return MediaFrame.CreateEndOfStreamFrame(EndOfStreamDescription.NoMoreContentAvailable);
                }

                MediaFrame nextFrame = this.fileFormatReader.Read();
                // Only one Discontinuity frame is skipped; whatever follows it is returned as is.
                if (nextFrame != null && nextFrame.MajorFormat == MajorFormat.Discontinuity)
                {
                    nextFrame = this.fileFormatReader.Read();
                }

                if (nextFrame == null)
                {
                    this.LoadFileReaders(null);
                    return MediaFrame.CreateEndOfStreamFrame(EndOfStreamDescription.NoMoreContentAvailable);
                }

                return nextFrame;
            }
            catch (EndOfStreamException e)
            {
                this.log.Warn("Could not read media frame: {0}", e);
                this.LoadFileReaders(null);
                return MediaFrame.CreateEndOfStreamFrame(EndOfStreamDescription.NoMoreContentAvailable);
            }
            catch (MediaException e)
            {
                this.log.Warn("Could not read media frame: {0}", e);
                this.LoadFileReaders(null);
                return MediaFrame.CreateEndOfStreamFrame(EndOfStreamDescription.NoMoreContentAvailable);
            }
        }

        private void InternalEndStreaming()
        {
            // Both ending calls come here. Readers are closed and the interval returns to its
            // unbounded defaults, so the next SetTimeInterval and Start begin fresh.
            this.CheckIsDisposed();
            lock (this.syncRoot)
            {
                this.CloseFileReaders();
                this.state = State.Stopped;
                this.currentStartTime = DateTime.MinValue;
                this.currentStopTime = DateTime.MaxValue.ToUniversalTime();
            }
        }

        /// <summary>
        /// Always closes the current readers first; a null pair therefore only closes. Otherwise
        /// the index and media streams are wrapped in binary readers, combined in a
        /// FileFormatReader that carries the current request flags and limiters, and started.
        /// </summary>
        private void LoadFileReaders(RecordingStreamPair recordingStreamPair)
        {
            this.CloseFileReaders();

            if (recordingStreamPair != null)
            {
                this.indexBinaryReader = new BinaryReader(recordingStreamPair.IndexStream);
                this.indexFormatReader = new IndexFormatReader(this.indexBinaryReader);

                this.mediaBinaryReader = new BinaryReader(recordingStreamPair.MediaStream);
                this.mediaFormatReader = new MediaFormatReader(this.mediaFileFormatHandler, this.mediaBinaryReader);
                this.fileFormatReader = new FileFormatReader(
                    this.mediaFormatReader,
                    this.indexFormatReader,
                    this.telvonexMediaTypeService,
                    this.mediaFileFormatHandler,
                    this.videoDataRateLimiter,
                    this.videoFrameRateLimiter)
                {
                    IsVideoRequested = this.isVideoRequested,
                    IsAudioRequested = this.isAudioRequested,
                };
                // Start is called before any Read on the new reader. LoadFirstFile calls
                // SetStartTime on the reader only after this returns.
                this.fileFormatReader.Start();
            }
        }

        private void CloseFileReaders()
        {
            // Guarded by fileFormatReader, so calling it with nothing open does nothing.
            if (this.fileFormatReader != null)
            {
                this.fileFormatReader = null;

                this.mediaFormatReader = null;

                // Each stream is flushed and then closed; closing a BinaryReader built without
                // leaveOpen also closes the stream it wraps.
                this.mediaBinaryReader.BaseStream.Flush();
                this.mediaBinaryReader.Close();
                this.mediaBinaryReader = null;

                this.indexFormatReader = null;

                this.indexBinaryReader.BaseStream.Flush();
                this.indexBinaryReader.Close();
                this.indexBinaryReader = null;
            }
        }

        private enum State
        {
            Stopped,
            Started,
        }
    }
}
