namespace AcsCore.MediaFileFormat
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;
    using Telvonex.MediaStreaming;
    using Telvonex.MediaStreaming.MediaExceptions;
    using Index;
    using JetBrains.Annotations;

    /// <summary>
    /// A <see cref="IWriteFilter" /> that can write multiple files.
    /// </summary>
    public sealed class MultipleFileWriter :
        IMultipleFileWriter
    {
        /// <summary>
        /// Current state of <see cref="MultipleFileWriter" />.
        /// </summary>
        private enum State
        {
            Stopped,
            Started
        }

        /// <summary>
        /// All state below is guarded by syncRoot, except Dispose, which closes the binary writers
        /// without taking the lock.
        /// </summary>
        private readonly ILog log = Log.Create();
        private readonly object syncRoot = new object();
        private readonly IRecordingStreamProvider recordingStreamProvider;
        private readonly IFileSplittingStrategyExtended fileSplittingStrategy;
        private readonly ITelvonexMediaTypeService telvonexMediaTypeService;
        private readonly IMediaFileFormatHandler mediaFileFormatHandler;

        private bool isDisposed;
        private State state;

        [CanBeNull]
        private FileFormatWriter fileFormatWriter;
        [CanBeNull]
        private BinaryWriter mediaBinaryWriter;
        [CanBeNull]
        private IMediaFormatWriter mediaFormatWriter;
        [CanBeNull]
        private BinaryWriter indexBinaryWriter;
        [CanBeNull]
        private IIndexFormatWriter indexFormatWriter;
        [CanBeNull]
        private MediaFrame mediaTypeFrame;
        [CanBeNull]
        private MediaFrame videoInfoFrame;
        /// <summary>
        /// Null until the first video frame of a stream is written; while null, the next video
        /// frame must be a sync point.
        /// </summary>
        private DateTime? lastVideoTime;
        /// <summary>
        /// Set once the splitting strategy reports the file is large; cleared only when new file
        /// writers start.
        /// </summary>
        private bool isFileBreakPending;
        /// <summary>
        /// False until the first file break in a stream, so the first FileWritingStarted of a
        /// stream reports a fresh start.
        /// </summary>
        private bool anyFileBreakSinceStreamStart;

        /// <summary>
        /// Initializes a new instance of the <see cref="MultipleFileWriter" /> class.
        /// </summary>
        public MultipleFileWriter(
            IRecordingStreamProvider recordingStreamProvider,
            IFileSplittingStrategyExtended fileSplittingStrategy,
            ITelvonexMediaTypeService telvonexMediaTypeService,
            IMediaFileFormatHandler mediaFileFormatHandler)
        {
            log.Debug("Constructing");

            this.recordingStreamProvider = recordingStreamProvider;
            this.fileSplittingStrategy = fileSplittingStrategy;
            this.telvonexMediaTypeService = telvonexMediaTypeService;
            this.mediaFileFormatHandler = mediaFileFormatHandler;

            // Initialize events to no-op delegate. This will make it unnecessary to check that they
            // are not null everytime they are called.
            FileWritingStarted += (sender, args) => { };
            FileWritingStopped += (sender, args) => { };
            FileClosed += (sender, args) => { };
            FrameWritingBegin += (sender, args) => { };
            FrameWritingEnd += (sender, args) => { };

            // The writer ignores Write and Flush until Start is called.
            state = State.Stopped;
        }

        /// <summary>
        /// Occurs when a stream is closed.
        /// </summary>
        public event EventHandler<StreamClosedEventArgs>? StreamClosed;

        /// <summary>
        /// Occurs when the file writing operation has started.
        /// </summary>
        public event EventHandler<FileWritingStartedEventArgs>? FileWritingStarted;

        /// <summary>
        /// Occurs when the file writing operation has stopped.
        /// </summary>
        public event EventHandler<FileWritingStoppedEventArgs>? FileWritingStopped;

        /// <summary>
        /// Occurs when a recorded file has been fully closed.
        /// </summary>
        public event EventHandler<FileClosedEventArgs>? FileClosed;

        /// <summary>
        /// Occurs when the write operation of a frame is about to begin.
        /// </summary>
        public event EventHandler<FrameWritingBeginEventArgs>? FrameWritingBegin;

        /// <summary>
        /// Occurs when the write operation of a frame has ended and the frame is guaranteed to be
        /// written to external storage.
        /// </summary>
        public event EventHandler<EventArgs>? FrameWritingEnd;

        /// <summary>
        /// Flushes cached media frames or metadata waiting to be written into file.
        /// </summary>
        public void Flush()
        {
            ThrowIfDisposed();

            lock (syncRoot)
            {
                // Flush while stopped is a no-op, not an error.
                if (state != State.Started)
                {
                    log.Debug($"Ignoring flush because state is {state}");
                    return;
                }

                try
                {
                    if (fileFormatWriter == null)
                    {
                        log.Warn("Could not perform flush because no media frames were received yet");
                    }
                    else
                    {
                        fileFormatWriter.Flush();
                        log.Debug("Successfully flushed media frames");
                    }
                }
                catch (MediaException e)
                {
                    log.Warn($"Could not flush media frames to recording files. {e}");
                }
            }
        }

        /// <inheritdoc />
        /// <exception cref="ObjectDisposedException">If called after Dispose.</exception>
        /// <exception cref="WriteMediaException">Thrown in case of I/O error.</exception>
        /// <exception cref="GeneralMediaException">If <paramref name="mediaItem" /> cannot be handled.</exception>
        public void Write(MediaFrame mediaItem)
        {
            Parameter.RequiresNotNull(mediaItem);
            ThrowIfDisposed();

            lock (syncRoot)
            {
                // Frames that arrive before Start or after Stop are dropped silently.
                if (state != State.Started)
                {
                    log.Debug($"Ignoring write because state is {state}");
                    return;
                }

                log.Trace($"Write {mediaItem}");

                // Must run before the EndOfMedia and MediaType branches, because it enforces that
                // a stream opens with exactly one MediaType frame.
                WriteArgumentChecks(mediaItem);

                // EndOfMedia closes the files and clears the media type, so the next frame must
                // again be a MediaType frame.
                if (mediaItem.MajorFormat == MajorFormat.EndOfMedia)
                {
                    EndCurrentStream();
                    return;
                }

                if (mediaItem.MajorFormat == MajorFormat.MediaType)
                {
                    mediaTypeFrame = mediaItem;
                    // Opens new media and index streams; throws if the previous writers were not
                    // stopped.
                    StartFileWriters();
                }

                ThrowIfInvalidTimestamp(mediaItem);

                // From now on we are sure that there is mediaType
                Asserter.Requires(mediaTypeFrame != null);

                if (mediaItem.MajorFormat == MajorFormat.VideoInformation)
                {
                    videoInfoFrame = mediaItem;
                }

                // Must come before the write so that a pending break happens at this frame, which
                // then becomes the first frame of the new files.
                BreakFilesIfNecessary(mediaItem);

                Asserter.Requires(fileFormatWriter != null);
                fileFormatWriter.Write(mediaItem);

                // Checked after the write, so the size that triggers a split includes the frame
                // just written.
                UpdateFileBreakPendingFlag();

                if (mediaItem.MajorFormat == MajorFormat.Video)
                {
                    lastVideoTime = mediaItem.StartTime;
                }
            }

            log.Trace($"Wrote {mediaItem.MajorFormat}");
        }

        /// <summary>
        /// Starts the writing operation.
        /// </summary>
        /// <exception cref="ObjectDisposedException">If this operation is attempted after <see cref="MultipleFileWriter.Dispose()" />.</exception>
        public void Start()
        {
            ThrowIfDisposed();
            log.Debug("Start");
            // Subscribed outside the lock; Stop unsubscribes in the same way.
            recordingStreamProvider.RenewalRequested += OnRecordingStreamProviderOnRenewalRequested;

            lock (syncRoot)
            {
                if (state != State.Stopped)
                {
                    // A second Start without Stop throws, but the handler added above stays
                    // attached.
                    throw new InvalidOperationException("Cannot start when state is " + state);
                }

                // Release media type from previous run. This has to be made again. 
                mediaTypeFrame = null;

                state = State.Started;
            }
            log.Debug("Started");
        }

        /// <summary>
        /// Stops the writing operation.
        /// </summary>
        public void Stop()
        {
            ThrowIfDisposed();

            log.Debug("Stop");
            // Unsubscribed before the state check, so a Stop on a stopped writer still detaches
            // the handler.
            recordingStreamProvider.RenewalRequested -= OnRecordingStreamProviderOnRenewalRequested;

            lock (syncRoot)
            {
                if (state != State.Started)
                {
                    log.Debug($"Ignoring stop because state is {state}");
                    return;
                }

                // Set before EndCurrentStream so that writes waiting on the lock are dropped, not
                // written to closed files.
                state = State.Stopped;
                EndCurrentStream();
            }
            log.Debug("Stopped");
        }

        /// <inheritdoc />
        public FilterInfo GetFilterInfo()
        {
            return new FilterInfo("MultipleFileWriter", GetHashCode());
        }

        /// <inheritdoc />
        public void Dispose()
        {
            if (isDisposed)
            {
                return;
            }

            log.Debug("Disposing");

            // The binary writers are closed directly, so no FileClosed or StreamClosed event is
            // raised on dispose.
            if (mediaBinaryWriter != null)
            {
                try
                {
                    mediaBinaryWriter.Close();
                }
                catch (IOException e)
                {
                    log.Warn($"Could not close media file: {e}");
                }
            }

            if (indexBinaryWriter != null)
            {
                try
                {
                    indexBinaryWriter.Close();
                }
                catch (IOException e)
                {
                    log.Warn($"Could not close media file: {e}");
                }
            }

            isDisposed = true;
        }

        private void ThrowIfDisposed()
        {
            if (isDisposed)
            {
                throw new ObjectDisposedException(GetType().FullName);
            }
        }

        /// <summary>
        /// Breaks media and index file in such a way that when the recording has finished the media
        /// file will not contain any frames after this call. This means that a following streamer
        /// recording will need to have a new media type and sync point.
        /// </summary>
        private void EndCurrentStream()
        {
            // Captured before StopFileWriters nulls the field, so StreamClosed can report the stop
            // time of the last files.
            var lastWriter = fileFormatWriter;

            StopFileWriters();
            mediaTypeFrame = null;
            videoInfoFrame = null;
            lastVideoTime = null;
            anyFileBreakSinceStreamStart = false;

            // The stream provider must hand out fresh streams for the next stream's MediaType
            // frame.
            recordingStreamProvider.ResetStreams();
            StreamClosed?.Invoke(this, new StreamClosedEventArgs(lastWriter?.StopTime));
        }

        private void OnRecordingStreamProviderOnRenewalRequested(object sender, RenewalRequestEventArgs e)
        {
            // Raised from inside BreakFilesIfNecessary through RequestRenewal, which already runs
            // under syncRoot; the lock is not taken here.
            BreakFiles(e.Timestamp);
        }

        private void CloseIndexBinaryWriter()
        {
            // Null out the writer field first, so that no other thread can access the stream after
            // disposal (which will cause an ObjectDisposed error).
            indexFormatWriter = null;

            try
            {
                indexBinaryWriter?.Close();
            }
            catch (IOException e)
            {
                log.Warn($"Could not close index file: {e}");
            }
            // Nulled even if Close threw, so StartFileWriters will not reject the next start.
            indexBinaryWriter = null;
        }

        /// <exception cref="GeneralMediaException">If mediaFrame is not handled when calling Write(mediaFrame).</exception>
        private void WriteArgumentChecks(MediaFrame mediaFrame)
        {
            if (mediaFrame == null)
            {
                throw new ArgumentNullException(nameof(mediaFrame));
            }

            if (mediaFrame.MajorFormat == MajorFormat.MediaType && mediaTypeFrame != null)
            {
                throw new GeneralMediaException("MediaType frames are only accepted as first " +
                                                 "frame of a stream.");
            }

            // Also catches frames that arrive after EndOfMedia, when the media type has been
            // cleared.
            if (mediaTypeFrame == null && mediaFrame.MajorFormat != MajorFormat.MediaType)
            {
                throw new GeneralMediaException("MajorFormat of first frame in section must be" +
                    $" MediaType. Found: {mediaFrame.MajorFormat}");
            }
        }

        private void ThrowIfInvalidTimestamp(MediaFrame mediaFrame)
        {
            // Only the first video frame of a stream must be a key frame; lastVideoTime is reset
            // at stream end.
            if (mediaFrame.MajorFormat == MajorFormat.Video &&
                lastVideoTime == null && !mediaFrame.IsSyncPoint)
            {
                throw new GeneralMediaException($"First video frame must be sync point. {mediaFrame}");
            }
        }

        private void UpdateFileBreakPendingFlag()
        {
            Parameter.RequiresNotNull(fileFormatWriter);
            // StartTime is only set after the media type has been written, i.e. after the first frame.
            if (fileFormatWriter.StartTime.HasValue && fileSplittingStrategy.ShouldSplitFile(mediaFormatWriter))
            {
                isFileBreakPending = true;
                log.Trace($"File break is pending due to large file size for {fileFormatWriter.FileWriterId}");
            }
        }

        /// <summary>
        /// Break the files if necessary (set by flag in <see cref="UpdateFileBreakPendingFlag"/>).
        /// This is not possible to do right after <see cref="UpdateFileBreakPendingFlag"/> is called
        /// if <see cref="fileFormatWriter"/> has started writing a frame when the flag is set to <c>true</c>.
        /// Therefore, when <code>isFileBreakPending</code> is set to true, the next video frame is used
        /// as a candidate to break the files.
        /// </summary>
        private void BreakFilesIfNecessary(MediaFrame mediaFrame)
        {
            if (fileFormatWriter == null)
            {
                throw new GeneralMediaException("File format writer is not started");
            }

            // Splits only on video frames; audio and metadata frames keep going into the current
            // file until a video frame arrives.
            if (isFileBreakPending && mediaFrame.MajorFormat == MajorFormat.Video)
            {
                if (mediaFrame.IsSyncPoint)
                {
                    log.Debug("Breaking index and media files after receiving a " +
                              $"video sync point for {fileFormatWriter.FileWriterId}");
                    // Replaces the files through the RenewalRequested handler, which calls
                    // BreakFiles; the new files then need the media type and video info written
                    // again before the key frame.
                    recordingStreamProvider.RequestRenewal(mediaFrame.StartTime);
                    fileFormatWriter.Write(mediaTypeFrame);
                    if (videoInfoFrame != null)
                    {
                        fileFormatWriter.Write(videoInfoFrame);
                    }
                }
                else if (fileSplittingStrategy.MustSplitFile(mediaFormatWriter))
                {
                    log.Warn("Breaking index and media files without receiving a " +
                             $"video sync point for {fileFormatWriter.FileWriterId}");

                    StopFileWriters();
                    throw new GeneralMediaException("Must break index and media files without receiving a video sync point.");
                }
            }
        }

        private void BreakFiles(DateTime renewalRequestTime)
        {
            StopFileWriters(renewalRequestTime);
            StartFileWriters();
            // Set after the new writers start, so that FileWritingStarted for the new file, raised
            // inside StartFileWriters, still sees the old value.
            anyFileBreakSinceStreamStart = true;
        }

        /// <exception cref="ObjectDisposedException">If <see cref="MultipleFileWriter.Start" /> was called after disposal.</exception>
        /// <exception cref="GeneralMediaException">If file writer was not correctly released from prior use.</exception>
        /// <exception cref="WriteMediaException">Thrown in case of I/O error.</exception>
        /// <exception cref="UnauthorizedAccessMediaException">Thrown when web server do not have permission to write to files.</exception>
        private void StartFileWriters()
        {
            log.Debug("Starting file writers");

            if (mediaBinaryWriter != null)
            {
                throw new GeneralMediaException("File writers are not correctly stopped.");
            }

            if (indexBinaryWriter != null)
            {
                throw new GeneralMediaException("File writers are not correctly stopped.");
            }

            try
            {
                try
                {
                    mediaBinaryWriter = new BinaryWriter(recordingStreamProvider.ProvideMediaStream());
                    mediaFormatWriter = new MediaFormatWriter(mediaFileFormatHandler, mediaBinaryWriter);
                    indexBinaryWriter = new BinaryWriter(recordingStreamProvider.ProvideIndexStream());
                    indexFormatWriter = new IndexFormatWriter(indexBinaryWriter);
                }
                catch (IOException e)
                {
                    throw new WriteMediaException("Could not start file writers.", e);
                }
                catch (UnauthorizedAccessException e)
                {
                    throw new UnauthorizedAccessMediaException("Could not start file writers.", e);
                }

                fileFormatWriter = new FileFormatWriter(recordingStreamProvider.CurrentFileWriterId, mediaFormatWriter, indexFormatWriter);

                log.Debug($"Start {fileFormatWriter.FileWriterId}");
                fileFormatWriter.FileWritingStarted += FileWritingStartedHandler;
                fileFormatWriter.FileWritingStopped += FileWritingStoppedHandler;
                fileFormatWriter.FrameWritingBegin += FrameWritingBeginHandler;
                fileFormatWriter.FrameWritingEnd += FrameWritingEndHandler;

                fileFormatWriter.Start();
                // A new file starts with no pending break.
                isFileBreakPending = false;
            }
            catch (MediaException)
            {
                log.Info("Close resources");

                try
                {
                    StopFileWriters();
                }
                catch (InvalidOperationException e)
                {
                    log.Info($"Could not stop file writers. {e}");
                    /* Not an actual error, since writers often do not have any activity. */
                }

                // StopFileWriters returns early when fileFormatWriter was never created, so the
                // binary writers opened before the failure are closed here.
                if (indexBinaryWriter != null)
                {
                    CloseIndexBinaryWriter();
                }
                if (mediaBinaryWriter != null)
                {
                    CloseMediaBinaryWriter();
                }

                recordingStreamProvider.ResetStreams();

                // The original exception is rethrown after cleanup, and the writer is left with no
                // open files.
                throw; // Must throw to fail the flow.
            }
        }

        private void FileWritingStartedHandler(object sender, FileWritingEventArgs e)
        {
            var fileWriter = (FileFormatWriter)sender;

            // Throws through the assert below if the media type carries no video information, so
            // only streams with video are supported.
            var mediaTypes = telvonexMediaTypeService.GetMediaTypes(mediaTypeFrame);
            var videoInformation = telvonexMediaTypeService.TryGetVideoInformation(mediaTypes);
            var audioInformation = telvonexMediaTypeService.TryGetAudioInformation(mediaTypes);

            TransformationMatrix? transformMetadataToVideo = null;
            if (fileWriter.VideoInfo != null)
            {
                transformMetadataToVideo = fileWriter.VideoInfo.TransformMetadataToVideo;
            }

            Asserter.Requires(videoInformation != null);
            var args = new FileWritingStartedEventArgs(
                fileWriter.FileWriterId,
                e.Timestamp,
                videoInformation.VideoEncoding,
                !anyFileBreakSinceStreamStart,
                (int)videoInformation.Resolution.Width,
                (int)videoInformation.Resolution.Height,
                audioInformation?.AudioEncoding ?? AudioEncoding.Unknown,
                transformMetadataToVideo);
            FileWritingStarted?.Invoke(this, args);
        }

        private void FileWritingStoppedHandler(object sender, FileWritingEventArgs e)
        {
            var args = new FileWritingStoppedEventArgs(((FileFormatWriter)sender).FileWriterId, e.Timestamp);
            FileWritingStopped?.Invoke(this, args);
        }

        private void FrameWritingBeginHandler(object sender, FrameWritingBeginEventArgs e)
        {
            FrameWritingBegin?.Invoke(this, e);
        }

        private void FrameWritingEndHandler(object sender, EventArgs e)
        {
            FrameWritingEnd?.Invoke(this, e);
        }

        /// <summary>
        /// Stops the file writers.
        /// </summary>
        /// <remarks>
        /// This method is thread-safe, and concurrent calls are possible. Thread-safety is implemented
        /// with local copies of shared variables. Any necessary global shared state change is
        /// performed at the end of the method.
        /// </remarks>
        /// <exception cref="ObjectDisposedException">If <see cref="MultipleFileWriter.Start" /> was called after disposal.</exception>
        private void StopFileWriters(DateTime? renewalRequestTime = null)
        {
            // Make local copy for thread-safety reasons
            var formatWriter = fileFormatWriter;

            if (formatWriter == null)
            {
                log.Debug("Stop file writers called, but it is already stopped or not yet started");
                return;
            }

            log.Debug($"Stop {formatWriter.FileWriterId}");

            // Update any local variables before updating the global shared state
            formatWriter.Stop(renewalRequestTime);

            formatWriter.FileWritingStarted -= FileWritingStartedHandler;
            formatWriter.FileWritingStopped -= FileWritingStoppedHandler;
            formatWriter.FrameWritingBegin -= FrameWritingBeginHandler;
            formatWriter.FrameWritingEnd -= FrameWritingEndHandler;
            // Nulled before the streams close, so no later write reaches a closed stream through
            // fileFormatWriter.
            fileFormatWriter = null;
            CloseMediaBinaryWriter();
            CloseIndexBinaryWriter();

            // Raised after both streams are closed, so handlers may open or move the finished
            // files.
            FileClosed?.Invoke(this, new FileClosedEventArgs(formatWriter.FileWriterId));

            log.Debug($"Finished stopping {formatWriter.FileWriterId}: {GetFileWritingDebugInfo(formatWriter)}");
        }

        private string GetFileWritingDebugInfo(FileFormatWriter writer)
        {
            // Missing times count as default values, so a file that was never started gives a
            // meaningless duration.
            var duration = writer.StopTime.GetValueOrDefault() - writer.StartTime.GetValueOrDefault();
            int numFrames = writer.VideoFrameCounter;

            // Video timer starts after first frame has been received, hence the -1
            double fps = (numFrames - 1) / duration.TotalSeconds;

            return $"{fps:0.0} FPS ({numFrames} frames during {duration.ToString("c", CultureInfo.InvariantCulture)})";
        }

        private void CloseMediaBinaryWriter()
        {
            // Null out the writer field first, so that no other thread can access the stream after
            // disposal (which will cause an ObjectDisposed error).
            mediaFormatWriter = null;

            try
            {
                mediaBinaryWriter?.Close();
            }
            catch (IOException e)
            {
                log.Warn($"Could not close media file: {e}");
            }
            mediaBinaryWriter = null;
        }
    }
}
