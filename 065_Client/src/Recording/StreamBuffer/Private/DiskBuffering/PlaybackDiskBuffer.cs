/*
 * Plays back a recorded time span, from startTime to stopTime, by reading media frames out of disk
 * buffer files. RequestTimePosition makes a DataPosition tied to the buffer file for a time.
 * GetNextFrame, GetPreviousFrame and GetHeaderFrames then use the file searcher to pick the file
 * for that position and read through a reader the reader collection keeps for the position,
 * swapping that reader whenever the file changes. Start subscribes to the manager's and disk
 * monitor's events and starts the manager; Stop drops all readers, stops the manager and
 * unsubscribes. The state field and the manager calls are guarded by syncRoot, and frame reads
 * return null while stopped.
 */
namespace Client.Recording.StreamBuffer.Private.DiskBuffering
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using AcsCore.MediaFileFormat;
    using Telvonex.Core.Logging;
    using Telvonex.MediaStreaming;

    /// <summary>
    /// This class is used for fetching video frames from disk
    /// </summary>
    public class PlaybackDiskBuffer : IStreamBuffer
    {
        /// <summary>
        /// Started is the first member, so a new instance's state field holds Started until Stop
        /// sets it to Stopped.
        /// </summary>
        private enum State { Started, Stopped }

        /// <summary>
        /// Lead time used by PrepareBufferingForPosition: buffering is prepared once a playback
        /// position comes within this long before startTime.
        /// </summary>
        private static readonly TimeSpan BufferAheadDuration = TimeSpan.FromMinutes(1);

        private readonly string uriToken;

        private readonly DateTime startTime;
        private readonly DateTime stopTime;

        private readonly object syncRoot = new object();

        private readonly IBufferFileManager bufferFileManager;
        private readonly IBufferFileDirectory bufferFileDirectory;
        private readonly IBufferFileSearcher bufferFileSearcher;
        private readonly IBufferFileReaderCollection bufferFileReaders;
        private readonly IDiskSpaceMonitorService diskSpaceMonitorService;
        private readonly PlaybackQuality playbackQuality;

        private readonly IDigitalSignatureStatusChecker digitalSignatureStatusChecker;

        /// <summary>
        /// Tag used only to tell instances apart in log lines.
        /// </summary>
        private readonly int identifier;
        /// <summary>
        /// Shared by all instances and incremented atomically, so the first instance gets 0, the
        /// next 1, and so on, even when built on different threads.
        /// </summary>
        private static int nextIdentifier = -1;

        /// <summary>
        /// Read and written only under syncRoot; frame reads check it and return null when it is
        /// Stopped.
        /// </summary>
        private State state;

        public event EventHandler<BufferLevelEventArgs> BufferLevelChanged;
        public event EventHandler<StreamErrorEventArgs> StreamError;

        /// <summary>
        /// Handlers are attached to the signature checker itself; this class never raises the
        /// event, it only passes frames to the checker in GetNextFrame.
        /// </summary>
        public event EventHandler<FrameTamperedEventArgs> FrameTampered
        {
            add { this.digitalSignatureStatusChecker.FrameTampered += value; }
            remove { this.digitalSignatureStatusChecker.FrameTampered -= value; }
        }

        public string UriToken 
        {
            get { return this.uriToken; }
        }

        public DateTime StartTime
        {
            get { return this.startTime; }
        }

        public DateTime StopTime
        {
            get { return this.stopTime; }
        }

        internal PlaybackDiskBuffer(
            DateTime startTime, 
            DateTime stopTime, 
            string uriToken, 
            IBufferFileManager bufferFileManager, 
            IBufferFileDirectory bufferFileDirectory, 
            IBufferFileSearcher bufferFileSearcher,
            IBufferFileReaderCollection bufferFileReaders,
            IDiskSpaceMonitorService diskSpaceMonitorService, 
            PlaybackQuality playbackQuality,
            IDigitalSignatureStatusChecker digitalSignatureStatusChecker)
        {
            this.identifier = Interlocked.Increment(ref nextIdentifier);

            Log.Debug(
                "<{0}> Constructing - Start: {1:HH:mm:ss.fffffff}, Stop: {2:HH:mm:ss.fffffff}",
                this.identifier,
                startTime,
                stopTime);

            this.startTime = startTime;
            this.stopTime = stopTime;
            this.uriToken = uriToken;
            this.bufferFileManager = bufferFileManager;
            this.bufferFileDirectory = bufferFileDirectory;
            this.bufferFileSearcher = bufferFileSearcher;
            this.bufferFileReaders = bufferFileReaders;
            this.diskSpaceMonitorService = diskSpaceMonitorService;
            this.playbackQuality = playbackQuality;
            this.digitalSignatureStatusChecker = digitalSignatureStatusChecker;
        }

        /// <summary>
        /// Checks the offset, builds the quality limiters only when asked, then asks the manager
        /// for the file covering startTime + offset. For example, a start of 10:00:00 and an offset
        /// of 90 seconds look up the file for 10:01:30. A null file is stored as it comes, and
        /// every later read on this position returns null.
        /// </summary>
        public IPosition RequestTimePosition(TimeSpan offset, bool useQualityControl = false)
        {
            Log.Debug(
                "<{0}> Time position requested: {1:HH:mm:ss.fffffff}, offset: {2}.", 
                this.identifier,
                this.startTime + offset,
                offset);

            // Throws before taking the lock or touching any file; an offset equal to the recording
            // length passes.
            this.ThrowIfNotWithinRecording(offset);

            MediaFrameDataRateLimiter videoDataRateLimiter = null;
            MediaFrameRateLimiter videoFrameRateLimiter = null;
            uint? transcodeVideoDataRate = null;

            if (useQualityControl)
            {
                // The limiters take their limits when the quality is applied; they have no averaging window settings.
                videoDataRateLimiter = new MediaFrameDataRateLimiter();

                videoFrameRateLimiter = new MediaFrameRateLimiter();

                // With quality control off, the rate stays null, so no transcode rate is passed to
                // the file lookups for this position.
                transcodeVideoDataRate = this.playbackQuality.DataRate;
            }

            lock (this.syncRoot)
            {
                // Set under the lock just before GetFile, so the lookup sees the current quality's
                // speed.
                this.bufferFileManager.SpeedRatio = this.playbackQuality.SpeedRatio;

                BufferFile bufferFile = this.bufferFileManager.GetFile(
                    this.startTime + offset,
                    transcodeVideoDataRate);

                return new DataPosition(this.startTime, offset)
                {
                    CurrentFile = bufferFile,
                    VideoDataRateLimiter = videoDataRateLimiter,
                    VideoFrameRateLimiter = videoFrameRateLimiter,
                    UseQualityControl = useQualityControl
                };
            }
        }

        /// <summary>
        /// Returns the next frames for a position, or null when stopped, broken, past the end or
        /// failing. The first read seeks to the position's time and may return several frames.
        /// Later reads return one frame each and continue from the frame recorded by
        /// UpdateLastAccessedFrame.
        /// </summary>
        public IList<MediaFrame> GetNextFrame(IPosition position)
        {
            lock (this.syncRoot)
            {
                if (this.state == State.Stopped)
                {
                    Log.Warn("<{0}> Cannot get next frame while stopped.", this.identifier);
                    return null;
                }

                var dataPosition = (DataPosition)position;

                if (dataPosition.CurrentFile == null)
                {
                    Log.Warn("<{0}> GetNextFrame - The buffered recording is broken.", this.identifier);

                    return null;
                }

                uint? transcodeVideoDataRate = null;
                if (dataPosition.UseQualityControl)
                {
                    transcodeVideoDataRate = this.playbackQuality.DataRate;
                }

                BufferFile bufferFile;

                // Picks the searcher call by access kind: a seek to the requested time on first
                // access, otherwise the file holding the frame after the last one read.
                if (dataPosition.IsFirstAccess)
                {
                    bufferFile = this.bufferFileSearcher.FindFileForRequestedFrame(
                        dataPosition.CurrentFile, 
                        dataPosition.Position, 
                        transcodeVideoDataRate);
                }
                else
                {
                    bufferFile = this.bufferFileSearcher.FindFileForNextFrame(
                        dataPosition.CurrentFile, 
                        dataPosition.Position, 
                        transcodeVideoDataRate);
                }

                if (bufferFile == null)
                {
                    Log.Debug(
                        "<{0}> End of recording or timeout. Requested position: {1}",
                        this.identifier,
                        dataPosition.Position);
                    
                    return null;
                }

                // If the searcher chose another file, the old reader for this position is dropped
                // before the read.
                this.ChangeCurrentFileIfNeeded(dataPosition, bufferFile);

                IList<MediaFrame> mediaFrames = this.GetNextFrameInternal(dataPosition);

                // When the current file runs out, playback moves on to the next file, passing over
                // empty ones. If that file is also exhausted, the call returns null as end of
                // stream, rather than searching further.
                if (IsEndOfStream(mediaFrames))
                {
                    mediaFrames = this.GetFramesFromNextFile(dataPosition, bufferFile);

                    if (IsEndOfStream(mediaFrames))
                    {
                        Log.Debug("<{0}> End of stream.", this.identifier);

                        return null;
                    }
                }

                // Only frames returned by this method go through the signature check; previous and
                // header frames are not checked.
                this.digitalSignatureStatusChecker.CheckStatus(mediaFrames);

                // Records the last frame handed out, which the next read for this position
                // continues from.
                dataPosition.UpdateLastAccessedFrame(mediaFrames);

                return mediaFrames;
            }
        }

        /// <summary>
        /// Steps one frame backwards for a position. Unlike GetNextFrame, an end of stream here is
        /// not followed into another file; it is logged and returns null.
        /// </summary>
        public IList<MediaFrame> GetPreviousFrame(IPosition position)
        {
            lock (this.syncRoot)
            {
                if (this.state == State.Stopped)
                {
                    Log.Warn("<{0}> Cannot get previous frame while stopped.", this.identifier);
                    return null;
                }

                var dataPosition = (DataPosition)position;

                if (dataPosition.CurrentFile == null)
                {
                    Log.Warn("<{0}> GetPreviousFrame - The buffered recording is broken.", this.identifier);

                    return null;
                }

                uint? transcodeVideoDataRate = null;
                if (dataPosition.UseQualityControl)
                {
                    transcodeVideoDataRate = this.playbackQuality.DataRate;
                }

                BufferFile bufferFile = this.bufferFileSearcher.FindFileForPreviousFrame(
                    dataPosition.CurrentFile, 
                    dataPosition.Position, 
                    transcodeVideoDataRate);

                if (bufferFile == null)
                {
                    Log.Debug(
                        "<{0}> End of recording or timeout. Requested position: {1}",
                        this.identifier,
                        dataPosition.Position);
                    
                    return null;
                }

                // Same swap as ChangeCurrentFileIfNeeded: the reader bound to the old file is
                // stopped before the file changes.
                if (dataPosition.CurrentFile != bufferFile)
                {
                    this.bufferFileReaders.StopAndRemoveReader(dataPosition);

                    dataPosition.CurrentFile = bufferFile;
                }

                IList<MediaFrame> mediaFrames = this.GetPreviousFrameInternal(dataPosition);

                if (IsEndOfStream(mediaFrames))
                {
                    Log.Warn("<{0}> Unexpected end of stream.", this.identifier);

                    return null;
                }

                dataPosition.UpdateLastAccessedFrame(mediaFrames);

                return mediaFrames;
            } 
        }

        /// <summary>
        /// Returns the header frames for the position's file. An empty current file is swapped for
        /// the file before it, looked up once, and null is returned if that file is missing or also
        /// empty. An IOException while waiting or reading is logged and gives null, as does a wait
        /// that returns false.
        /// </summary>
        public IList<MediaFrame> GetHeaderFrames(IPosition position)
        {
            lock (this.syncRoot)
            {
                if (this.state == State.Stopped)
                {
                    Log.Warn("<{0}> Cannot get header frames while stopped.", this.identifier);
                    return null;
                }

                Log.Debug("<{0}> Get header frames.", this.identifier);

                var dataPosition = (DataPosition)position;

                if (dataPosition.CurrentFile == null)
                {
                    Log.Warn("<{0}> GetHeaderFrames - The buffered recording is broken.", this.identifier);

                    return null;
                }

                // An empty file has no header frames to read, so the previous file is tried
                // instead.
                if (dataPosition.CurrentFile.IsEmpty)
                {
                    uint? transcodeVideoDataRate = null;
                    if (dataPosition.UseQualityControl)
                    {
                        transcodeVideoDataRate = this.playbackQuality.DataRate;
                    }

                    BufferFile nonEmptyFile = this.bufferFileManager.GetPreviousFile(
                        dataPosition.CurrentFile, 
                        transcodeVideoDataRate);

                    if (nonEmptyFile == null || nonEmptyFile.IsEmpty)
                    {
                        Log.Warn("<{0}> GetHeaderFrames - Could not find non empty file.", this.identifier);

                        return null;
                    }

                    this.ChangeCurrentFileIfNeeded(dataPosition, nonEmptyFile);
                }

                try
                {
                    // Header frames are read only after the searcher reports them present;
                    // otherwise control falls through to return null.
                    if (this.bufferFileSearcher.WaitForHeaderFrames(dataPosition.CurrentFile))
                    {
                        IBufferFileReader bufferFileReader = this.bufferFileReaders.GetOrCreateReader(dataPosition);

                        return bufferFileReader.ReadHeaderFrames();
                    }
                }
                catch (IOException ex)
                {
                    Log.Warn(
                        "<{0}> GetHeaderFrames - Could not read buffer file: {1}",
                        this.identifier,
                        ex);
                }

                return null;
            }
        }

        /// <summary>
        /// Walks forward from the given file, skipping every empty file, and reads from the first
        /// non-empty one. If none remains, no file is switched and null is returned. The read uses
        /// the position's access kind, so after the first access it starts with ReadNextFrame on a
        /// fresh reader for the new file.
        /// </summary>
        private IList<MediaFrame> GetFramesFromNextFile(DataPosition dataPosition, BufferFile adjustedBufferFile)
        {
            uint? transcodeVideoDataRate = null;
            if (dataPosition.UseQualityControl)
            {
                transcodeVideoDataRate = this.playbackQuality.DataRate;
            }

            BufferFile nextAdjustedBufferFile = this.bufferFileSearcher.GetNextFile(adjustedBufferFile, transcodeVideoDataRate);
            // An empty file holds no frames, so the search moves on to the file after it.
            while (nextAdjustedBufferFile != null && nextAdjustedBufferFile.IsEmpty)
            {
                nextAdjustedBufferFile = this.bufferFileSearcher.GetNextFile(nextAdjustedBufferFile, transcodeVideoDataRate);
            }

            IList<MediaFrame> mediaFrames = null;

            if (nextAdjustedBufferFile != null)
            {
                this.ChangeCurrentFileIfNeeded(dataPosition, nextAdjustedBufferFile);

                mediaFrames = this.GetNextFrameInternal(dataPosition);
            }

            return mediaFrames;
        }

        /// <summary>
        /// When the file differs, the reader bound to this position is stopped and removed before
        /// the swap, so the collection holds no reader for the old file under this position.
        /// </summary>
        private void ChangeCurrentFileIfNeeded(DataPosition dataPosition, BufferFile file)
        {
            if (dataPosition.CurrentFile != file)
            {
                this.bufferFileReaders.StopAndRemoveReader(dataPosition);

                dataPosition.CurrentFile = file;
            }
        }

        /// <summary>
        /// Null, or a list whose last frame is EndOfStream, ends the stream. For example, [video,
        /// EndOfStream] counts as the end, and its video frame is not returned. An empty list makes
        /// Last() throw InvalidOperationException.
        /// </summary>
        private static bool IsEndOfStream(IEnumerable<MediaFrame> mediaFrames)
        {
            return mediaFrames == null || mediaFrames.Last().MajorFormat == MajorFormat.EndOfStream;
        }

        /// <summary>
        /// Ranges are asked for at the quality's data rate, whether or not positions use quality
        /// control, and without taking the lock.
        /// </summary>
        public IList<BufferedRange> GetBufferedRanges()
        {
            return this.bufferFileDirectory.GetBufferedRanges(this.playbackQuality.DataRate);
        }

        /// <summary>
        /// Acts only when position lies in [startTime - 1 minute, startTime). For example, with a
        /// start of 12:00:00, 11:59:30 prepares buffering, while 11:58:00 and 12:00:00 do nothing.
        /// </summary>
        public void PrepareBufferingForPosition(DateTime position)
        {
            if (this.startTime <= position + PlaybackDiskBuffer.BufferAheadDuration && position < this.startTime)
            {
                lock (this.syncRoot)
                {
                    this.bufferFileManager.SpeedRatio = this.playbackQuality.SpeedRatio;
                    this.bufferFileManager.PrepareBuffering(this.startTime, this.playbackQuality.DataRate);
                }
            }
        }

        /// <summary>
        /// Stop and Start each take the lock separately, so a read running between them sees
        /// Stopped and gets null.
        /// </summary>
        public void FlushBuffer()
        {
            this.Stop();
            this.Start();
        }

        /// <summary>
        /// Each call adds the four handlers again, so two Starts without a Stop in between would
        /// deliver every event twice.
        /// </summary>
        public void Start()
        {
            Log.Debug("<{0}> Start", this.identifier);

            lock (this.syncRoot)
            {
                // Set before the manager starts, so reads are allowed again as soon as the lock is
                // released.
                this.state = State.Started;

                // Subscribe to events
                this.diskSpaceMonitorService.OutOfDiskSpaceError += this.OutOfDiskSpaceError;
                this.bufferFileManager.BufferLevelChanged += this.BufferFileManagerBufferLevelChanged;
                this.bufferFileManager.ServerConnectionReaderError += this.ServerConnectionReaderError;
                this.bufferFileManager.RemovingBufferFile += this.HandleRemovingBufferFile;

                // Start the buffer
                this.bufferFileManager.Start();
            }
        }

        /// <summary>
        /// Readers are stopped and removed before the manager stops, and the handlers are removed
        /// last, all under one lock, so no read can run partway through.
        /// </summary>
        public void Stop()
        {
            lock (this.syncRoot)
            {
                Log.Debug("<{0}> Stop", this.identifier);

                this.state = State.Stopped;

                this.bufferFileReaders.StopAndRemoveAllReaders();

                this.bufferFileManager.Stop();

                // Unsubscribe to events
                this.diskSpaceMonitorService.OutOfDiskSpaceError -= this.OutOfDiskSpaceError;
                this.bufferFileManager.BufferLevelChanged -= this.BufferFileManagerBufferLevelChanged;
                this.bufferFileManager.ServerConnectionReaderError -= this.ServerConnectionReaderError;
                this.bufferFileManager.RemovingBufferFile -= this.HandleRemovingBufferFile;
            }
        }

        /// <summary>
        /// Releases this position's reader and, when no readers remain, tells the manager reading
        /// has finished. Only the state check takes the lock; the reader removal and count check
        /// run outside it.
        /// </summary>
        public void FinishedReading(IPosition position)
        {
            lock (this.syncRoot)
            {
                if (this.state == State.Stopped)
                {
                    return;
                }
            }

            this.bufferFileReaders.StopAndRemoveReader((DataPosition)position);

            if (this.bufferFileReaders.Count == 0)
            {
                // No reads ongoing, we can stop buffering.
                // There might be new reads starting concurrently, but that doesn't matter
                // because new reads will always restart buffering.
                this.bufferFileManager.FinishedReading();
            }
        }

        /// <summary>
        /// Calls the manager directly, with no lock and no state check.
        /// </summary>
        public void PauseBuffering()
        {
            this.bufferFileManager.StopBuffering();
        }

        /// <summary>
        /// Raises StreamError through RaiseEvent; the virtual hook lets subclasses react to it.
        /// </summary>
        protected virtual void OnStreamError(StreamErrorEventArgs e)
        {
            this.RaiseEvent(this.StreamError, e);
        }

        protected virtual void OnStreamError(StreamErrorCode errorCode)
        {
            this.OnStreamError(new StreamErrorEventArgs(errorCode));
        }

        protected virtual void OnBufferLevelChanged(BufferLevelEventArgs e)
        {
            this.RaiseEvent(this.BufferLevelChanged, e);
        }

        /// <summary>
        /// Turns the manager's plain level event into one carrying this buffer and the manager's
        /// current BufferLevel.
        /// </summary>
        private void BufferFileManagerBufferLevelChanged(object sender, EventArgs e)
        {
            this.OnBufferLevelChanged(new BufferLevelEventArgs(this, this.bufferFileManager.BufferLevel));
        }

        /// <summary>
        /// Forwards the request status from the connection reader as this buffer's stream error
        /// code.
        /// </summary>
        private void ServerConnectionReaderError(object sender, ServerConnectionReaderErrorEventArgs e)
        {
            this.OnStreamError(e.RequestStatus);
        }

        /// <summary>
        /// A full disk is reported to listeners with the OutOfMemory stream error code.
        /// </summary>
        private void OutOfDiskSpaceError(object sender, EventArgs e)
        {
            this.OnStreamError(new StreamErrorEventArgs(StreamErrorCode.OutOfMemory));
        }

        /// <summary>
        /// The handler arrives as a parameter, so the null check and the call use the same delegate
        /// even if a listener unsubscribes in between.
        /// </summary>
        private void RaiseEvent<T>(EventHandler<T> handler, T e) where T : EventArgs
        {
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Gives null for an empty file, and for a reader that cannot be opened because of an
        /// IOException or UnauthorizedAccessException; the caller treats these the same as end of
        /// stream. Otherwise it returns a seek read on first access, or one ReadNextFrame result in
        /// a list.
        /// </summary>
        private IList<MediaFrame> GetNextFrameInternal(DataPosition dataPosition)
        {
            if (dataPosition.CurrentFile.IsEmpty)
            {
                return null;
            }

            IBufferFileReader bufferFileReader;
            try
            {
                bufferFileReader = this.bufferFileReaders.GetOrCreateReader(dataPosition);
            }
            catch (IOException ex)
            {
                Log.Warn(
                    "<{0}> GetNextFrameInternal - Could not read buffer file: {1}",
                    this.identifier,
                    ex);
                return null;
            }
            catch (UnauthorizedAccessException ex)
            {
                Log.Warn("<{0}> GetNextFrameInternal - Could not read buffer file: {1}",
                    this.identifier,
                    ex);
                return null;
            }

            IList<MediaFrame> mediaFrames;

            if (dataPosition.IsFirstAccess)
            {
                mediaFrames = bufferFileReader.ReadFrame(dataPosition.Position);
            }
            else
            {
                mediaFrames = new List<MediaFrame> { bufferFileReader.ReadNextFrame() };
            }

            return mediaFrames;
        }

        /// <summary>
        /// Only an IOException is caught here; an UnauthorizedAccessException from opening the
        /// reader reaches the caller.
        /// </summary>
        private IList<MediaFrame> GetPreviousFrameInternal(DataPosition dataPosition)
        {
            IBufferFileReader bufferFileReader;
            try
            {
                bufferFileReader = this.bufferFileReaders.GetOrCreateReader(dataPosition);
            }
            catch (IOException ex)
            {
                Log.Warn(
                    "<{0}> GetPreviousFrameInternal - Could not read buffer file: {1}",
                    this.identifier,
                    ex);
                
                return null;
            }

            // The single frame read is always wrapped in a one-element list.
            MediaFrame frame = bufferFileReader.ReadPreviousFrame();

            return new List<MediaFrame> { frame };
        }

        /// <summary>
        /// Runs when the manager removes a file; readers on that file are dropped, and this handler
        /// does not take syncRoot.
        /// </summary>
        private void HandleRemovingBufferFile(object sender, RemovingBufferFileEventArgs e)
        {
            this.bufferFileReaders.StopAndRemoveReadersForFile(e.BufferFile);
        }

        /// <summary>
        /// Accepts offsets from zero to the recording length, inclusive. For a start of 10:00 and a
        /// stop of 10:05, an offset of 5:00 passes and 5:01 throws. The message is built before the
        /// checks, even when nothing is thrown.
        /// </summary>
        private void ThrowIfNotWithinRecording(TimeSpan offset)
        {
            string message = string.Format(
                CultureInfo.InvariantCulture,
                "The offset is greater than the recording length, {0}.",
                this.stopTime - this.startTime);

            if (offset < TimeSpan.Zero)
            {
                throw new ArgumentOutOfRangeException("offset", offset, "The offset may not be negative");
            }

            if (this.stopTime - this.startTime < offset)
            {
                throw new ArgumentOutOfRangeException("offset", offset, message);
            }
        }
    }
}
