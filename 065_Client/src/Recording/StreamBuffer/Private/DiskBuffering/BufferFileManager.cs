/*
 * Downloads a recording into buffer files and hands those files to readers. A caller asks for the
 * file at a time position or next to a known file. Each request looks for the next run of time
 * segments that still needs buffering, stops any download that no longer matches it and starts a
 * new one on the server connection reader. While a download runs, each file passed to Add
 * completes the previous file and is stored in the directory under the next segment index. The
 * reader's Completed, Canceled and ErrorOccurred handlers set the state back to Stopped and pulse
 * syncRoot, which StopBuffering waits on. Start subscribes those handlers, and Stop removes them
 * and clears the directory.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;

using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;

namespace Client.Recording.StreamBuffer.Private.DiskBuffering
{
    /// <summary>
    /// Handles buffer files between the server connection and buffer file directory
    /// </summary>
    public class BufferFileManager : IBufferFileManager
    {
        /// <summary>
        /// How long one Monitor.Wait in StopBuffering may block; it runs again only if it was
        /// pulsed before this timed out.
        /// </summary>
        private static readonly TimeSpan StopDownloadTimeout = TimeSpan.FromMinutes(1);

        /// <summary>
        /// Shared by all instances; Interlocked.Increment makes the first instance get 0 and gives
        /// each later one a distinct number, even across threads.
        /// </summary>
        private static int nextIdentifier = -1;

        private readonly IServerConnectionReader serverConnectionReader;
        private readonly IBufferFileDirectory bufferFileDirectory;
        private readonly IBufferFileCompletion bufferFileCompletion;
        private readonly IDiskSpaceMonitorService diskSpaceMonitorService;
        private readonly ITimeSegments timeSegments;
        private readonly IStatusFrameFilter statusFrameFilter;
        private readonly int sequenceId;
        private readonly DateTime startTime;
        private readonly DateTime stopTime;
        /// <summary>
        /// Appears in every log message as "&lt;n&gt;" so that lines from different managers can be
        /// told apart.
        /// </summary>
        private readonly int identifier;

        /// <summary>
        /// Guards state, bufferLevel, currentBufferArea and diskUsage, and is also the monitor that
        /// StopBuffering waits on and the reader handlers pulse.
        /// </summary>
        private readonly object syncRoot = new object();

        /// <summary>
        /// Moves Stopped to Started in StartBuffering and Started to Stopping in StopBuffering;
        /// only the reader handlers set it back to Stopped.
        /// </summary>
        private EnumBufferState state;
        private BufferLevel bufferLevel;
        /// <summary>
        /// The run of segments the running download fills; null while no download is active, which
        /// CompleteCurrentBufferFile treats as an error.
        /// </summary>
        private BufferFileArea currentBufferArea;
        /// <summary>
        /// Counts the bytes of buffer files that were completed or removed through this manager;
        /// Stop resets it to zero.
        /// </summary>
        private long diskUsage;
        
        public BufferFileManager(
            IServerConnectionReader serverConnectionReader,
            IBufferFileDirectory bufferFileDirectory,
            IBufferFileCompletion bufferFileCompletion,
            IDiskSpaceMonitorService diskSpaceMonitorService,
            ITimeSegments timeSegments,
            IStatusFrameFilter statusFrameFilter,
            int sequenceId,
            DateTime startTime,
            DateTime stopTime)
        {
            identifier = Interlocked.Increment(ref nextIdentifier);
            
            this.serverConnectionReader = serverConnectionReader;
            this.bufferFileDirectory = bufferFileDirectory;
            this.bufferFileCompletion = bufferFileCompletion;
            this.diskSpaceMonitorService = diskSpaceMonitorService;
            this.timeSegments = timeSegments;
            this.statusFrameFilter = statusFrameFilter;
            this.sequenceId = sequenceId;
            this.startTime = startTime;
            this.stopTime = stopTime;
            // Passed to each StartDownload, so a change only affects downloads started after it.
            SpeedRatio = 1;
        }

        /// <summary>
        /// Forwards subscriptions straight to the directory, so removals are raised by the
        /// directory itself and not by this class.
        /// </summary>
        public event EventHandler<RemovingBufferFileEventArgs> RemovingBufferFile
        {
            add { bufferFileDirectory.RemovingBufferFile += value; }
            remove { bufferFileDirectory.RemovingBufferFile -= value; }
        }

        public event EventHandler<EventArgs> BufferLevelChanged;

        public event EventHandler<DiskUsageChangedEventArgs> DiskUsageChanged;

        public event EventHandler<ServerConnectionReaderErrorEventArgs> ServerConnectionReaderError;

        public BufferLevel BufferLevel
        {
            get
            {
                lock (syncRoot)
                {
                    return bufferLevel;
                }
            }
            // The value is compared and set under the lock, but the event is raised after that
            // lock is released and only when the value really changed. Setting Low twice raises
            // one event.
            private set
            {
                bool bufferLevelChanged = false;

                lock (syncRoot)
                {
                    if (bufferLevel != value)
                    {
                        bufferLevel = value;
                        bufferLevelChanged = true;
                    }
                }

                if (bufferLevelChanged)
                {
                    OnBufferLevelChanged(EventArgs.Empty);
                }
            }
        }

        public long DiskUsage
        {
            get
            {
                lock (syncRoot)
                {
                    return diskUsage;
                }
            }
        }

        public int BufferedFileCount
        {
            get { return bufferFileDirectory.BufferedFileCount; }
        }

        /// <summary>
        /// Not guarded by syncRoot; it is read without a lock when a download starts.
        /// </summary>
        public double SpeedRatio { get; set; }

        /// <summary>
        /// Reads and writes take syncRoot; the lock can be entered again, so callers that already
        /// hold it, such as StopBuffering, can use this property.
        /// </summary>
        private EnumBufferState State
        {
            get
            {
                lock (syncRoot)
                {
                    return state;
                }
            }
            set
            {
                lock (syncRoot)
                {
                    if (state != value)
                    {
                        Log.Debug("<{0}> Changed state from {1} to {2}.", identifier, state, value);
                        state = value;
                    }
                }
            }
        }

        /// <summary>
        /// Called with each new file while a download runs; it throws InvalidOperationException
        /// when no area is being buffered, because CompleteCurrentBufferFile requires one.
        /// </summary>
        public void Add(BufferFile file)
        {
            Parameter.RequiresNotNull(file, "file");

            // The file added before this one is finished first, so only the newest file is ever
            // incomplete.
            CompleteCurrentBufferFile();

            // Size of the file that has just been completed, added to the disk usage after the
            // lock is released; it stays 0 for the first file of an area.
            long previousDiskUsage = 0;

            string message;

            int fileIndex;
            lock (syncRoot)
            {
                // If the current buffering index is not set, then we haven't buffered any files at all in the current buffer area.
                // This means that we should add the file as the first file in this buffered area, which will have the index of StartIndex.
                // Otherwise the new file follows the file that was added last.
                if (!timeSegments.CurrentBufferingIndex.HasValue)
                {
                    fileIndex = currentBufferArea.StartIndex;
                }
                else
                {
                    // Example: files at 5 and 6 were added to an area starting at 5; the next file
                    // gets index 7, and the size of the file at 6 is counted now.
                    previousDiskUsage = currentBufferArea.CurrentFile.Size;
                    fileIndex = timeSegments.CurrentBufferingIndex.Value + 1;
                }

                message = "<{0}> Added new buffer file: {1}. Index: {2}, Expected position: {3:yyyy-MM-dd HH:mm:ss.fffffff}.";
                Log.Debug(
                    message,
                    identifier,
                    file.MediaFilePath,
                    fileIndex,
                    timeSegments.GetSegmentStartTime(fileIndex));

                currentBufferArea.Add(file);

                bufferFileDirectory.Add(fileIndex, file);

                // Later Adds use this index to place the next file, and IsBufferingArea compares
                // it with the start of a newly requested area.
                timeSegments.CurrentBufferingIndex = fileIndex;
            }

            // Computed outside the lock, so the BufferLevelChanged event is raised without
            // syncRoot held.
            BufferLevel =
                bufferFileDirectory.IsBufferFileCritical(fileIndex, file.DataRateLimit)
                    ? BufferLevel.Critical
                    : BufferLevel.Low;

            UpdateDiskUsage(previousDiskUsage);
        }

        /// <summary>
        /// Converts the time to a segment index and may start or restart a download before the file
        /// is looked up; it returns null if that segment has no file yet.
        /// </summary>
        public BufferFile GetFile(DateTime position, uint? minDataRateLimit)
        {
            int segmentIndex = timeSegments.GetSegmentIndex(position);

            return UpdateBufferingAndGetFile(segmentIndex, minDataRateLimit);
        }

        /// <summary>
        /// Uses the file's stored index, or falls back to the segment that contains its start time
        /// when the directory does not hold the file.
        /// </summary>
        public BufferFile GetNextFile(BufferFile bufferFile, uint? minDataRateLimit)
        {
            Parameter.RequiresNotNull(bufferFile, "bufferFile");
            Parameter.Requires(bufferFile.StartTime.HasValue, "The current buffer file must have a start time.");

            int segmentIndex = bufferFileDirectory.IndexOfFile(bufferFile);
            if (segmentIndex == -1)
            {
                segmentIndex = timeSegments.GetSegmentIndex(bufferFile.StartTime.Value);
            }

            // MaxCount is one past the last segment, so a file in the last segment has no next
            // file and null is returned without any change to buffering.
            int nextSegmentIndex = segmentIndex + 1;
            if (nextSegmentIndex == bufferFileDirectory.MaxCount)
            {
                return null;
            }

            return UpdateBufferingAndGetFile(nextSegmentIndex, minDataRateLimit);
        }

        public BufferFile GetPreviousFile(BufferFile bufferFile, uint? minDataRateLimit)
        {
            Parameter.RequiresNotNull(bufferFile, "bufferFile");
            
            // IndexOfFile returns -1 for an unknown file, which gives -2 here. Index 0 gives -1.
            // Both mean there is no previous file.
            int index = bufferFileDirectory.IndexOfFile(bufferFile) - 1;
            if (index < 0)
            {
                return null;
            }

            return UpdateBufferingAndGetFile(index, minDataRateLimit);
        }

        /// <summary>
        /// Only starts a download when none is running or stopping, and never sets Critical,
        /// because no reader is waiting for a particular file here.
        /// </summary>
        public void PrepareBuffering(DateTime position, uint? minDataRateLimit)
        {
            if (State != EnumBufferState.Stopped)
            {
                return;
            }

            int segmentIndex = timeSegments.GetSegmentIndex(position);

            // Normal when nothing is left to buffer, otherwise Low.
            Func<BufferFileArea, BufferLevel> getBufferLevel = newAreaToBuffer => newAreaToBuffer == null
                ? BufferLevel.Normal
                : BufferLevel.Low;

            UpdateBuffering(segmentIndex, getBufferLevel, minDataRateLimit);
        }

        /// <summary>
        /// Blocks until the reader reports that it has stopped, so the caller can rely on no more
        /// Add calls for the old area. A second caller that arrives while the state is Stopping
        /// returns at once and does not wait.
        /// </summary>
        public void StopBuffering()
        {
            lock (syncRoot)
            {
                if (State == EnumBufferState.Stopped || State == EnumBufferState.Stopping)
                {
                    return;
                }

                // Marked inside the lock so that a concurrent call sees Stopping and returns,
                // while StopDownload below runs without the lock.
                State = EnumBufferState.Stopping;
            }

            // Called outside the lock so that the reader's handlers can take syncRoot to set
            // Stopped and pulse.
            serverConnectionReader.StopDownload();

            lock (syncRoot)
            {
                var waitResult = true;

                while (waitResult && State != EnumBufferState.Stopped)
                {
                    // Wait releases syncRoot while it blocks; it returns false on timeout, which
                    // ends the loop even if the state is still Stopping.
                    waitResult = Monitor.Wait(syncRoot, StopDownloadTimeout);
                }

                // Still not Stopped means the reader did not answer within StopDownloadTimeout;
                // this is reported as a Timeout error and the state stays Stopping.
                if (State != EnumBufferState.Stopped)
                {
                    OnServerConnectionReaderError(new ServerConnectionReaderErrorEventArgs(StreamErrorCode.Timeout, null));
                }
            }
        }

        /// <summary>
        /// A Critical level means a reader is waiting for a file; once reading is finished it drops
        /// to Low, while Normal and Low stay as they are.
        /// </summary>
        public void FinishedReading()
        {
            Log.Debug("<{0}> Finished reading", identifier);

            if (BufferLevel == BufferLevel.Critical)
            {
                BufferLevel = BufferLevel.Low;
            }

            bufferFileDirectory.FinishedReading();
        }

        /// <summary>
        /// Returns true only when the directory removed at least one file, and subtracts the total
        /// size of the removed files from the disk usage.
        /// </summary>
        public bool RemoveLeastCriticalBufferFiles()
        {
            IList<BufferFile> removedBufferFiles = bufferFileDirectory.RemoveLeastCriticalBufferFiles();
            if (removedBufferFiles.Any())
            {
                long diskUsageChange = removedBufferFiles.Sum(bufferFile => bufferFile.Size);
                UpdateDiskUsage(-diskUsageChange);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Subscribes the reader and filter handlers; without them the state never returns to
        /// Stopped, and StopBuffering would wait until its timeout.
        /// </summary>
        public void Start()
        {
            Log.Debug("<{0}> Start", identifier);
            serverConnectionReader.Completed += ServerConnectionReaderCompleted;
            serverConnectionReader.Canceled += ServerConnectionReaderCanceled;
            serverConnectionReader.ErrorOccurred += ServerConnectionReaderErrorOccured;
            statusFrameFilter.IsDataRateLimitedChanged += StatusFrameFilterIsDataRateLimitedChanged;

            diskSpaceMonitorService.Register(this);
        }

        /// <summary>
        /// Stops the download first so that no handler runs against the directory while it is being
        /// cleared.
        /// </summary>
        public void Stop()
        {
            Log.Debug("<{0}> Stop", identifier);

            StopBuffering();

            serverConnectionReader.Completed -= ServerConnectionReaderCompleted;
            serverConnectionReader.Canceled -= ServerConnectionReaderCanceled;
            serverConnectionReader.ErrorOccurred -= ServerConnectionReaderErrorOccured;
            statusFrameFilter.IsDataRateLimitedChanged -= StatusFrameFilterIsDataRateLimitedChanged;

            // The whole usage is removed in a single event with the negative amount, for example
            // -5000 after 5000 bytes were counted.
            long previousDiskUsage;

            lock (syncRoot)
            {
                previousDiskUsage = diskUsage;
                diskUsage = 0;
            }

            bufferFileDirectory.Clear();

            // An ObjectDisposedException from either call is logged and ignored, so Stop can
            // finish after the disk space monitor is gone; if raising the event throws it,
            // Unregister is skipped.
            try
            {
                OnDiskUsageChanged(new DiskUsageChangedEventArgs(-previousDiskUsage));
                diskSpaceMonitorService.Unregister(this);
            }
            catch (ObjectDisposedException)
            {
                Log.Debug("<{0}> Disk space monitor was disposed", identifier);
            }
        }

        protected virtual void OnBufferLevelChanged(EventArgs e)
        {
            RaiseEvent(BufferLevelChanged, e);
        }

        protected virtual void OnDiskUsageChanged(DiskUsageChangedEventArgs e)
        {
            RaiseEvent(DiskUsageChanged, e);
        }

        /// <summary>
        /// Only these three codes count as recoverable; with any other code the error handler
        /// always raises ServerConnectionReaderError.
        /// </summary>
        private static bool IsRecoverableError(StreamErrorCode requestStatus)
        {
            return requestStatus == StreamErrorCode.CommunicationError
                   || requestStatus == StreamErrorCode.Timeout
                   || requestStatus == StreamErrorCode.Maintenance;
        }

        /// <summary>
        /// A zero change returns early, so no DiskUsageChanged event is raised for it.
        /// </summary>
        private void UpdateDiskUsage(long diskUsageChange)
        {
            if (diskUsageChange == 0)
            {
                return;
            }

            lock (syncRoot)
            {
                diskUsage += diskUsageChange;
            }

            OnDiskUsageChanged(new DiskUsageChangedEventArgs(diskUsageChange));
        }

        /// <summary>
        /// Used when a reader asks for a specific file; Critical means the requested area is
        /// already beyond what the directory treats as acceptable to buffer.
        /// </summary>
        private BufferLevel GetInitialBufferLevel(BufferFileArea newAreaToBuffer)
        {
            if (newAreaToBuffer == null)
            {
                return BufferLevel.Normal;
            }

            // If the file we requested was critical, i.e. exceeded the maximum number of buffered files,
            // the current buffering level must be critical as well.
            bool bufferFileCritical = bufferFileDirectory.IsBufferFileCritical(newAreaToBuffer.StartIndex, newAreaToBuffer.DataRateLimit);
            return bufferFileCritical ? BufferLevel.Critical : BufferLevel.Low;
        }

        /// <summary>
        /// Buffering is updated before the lookup, so a missing file starts its download even
        /// though this call then returns null.
        /// </summary>
        private BufferFile UpdateBufferingAndGetFile(int requestedIndex, uint? minDataRateLimit)
        {
            UpdateBuffering(requestedIndex, GetInitialBufferLevel, minDataRateLimit);

            BufferFile bufferFile = null;
            // A missing index is logged and turned into a null result instead of an exception.
            try
            {
                bufferFile = bufferFileDirectory.GetFile(requestedIndex);
            }
            catch (KeyNotFoundException)
            {
                Log.Warn("<{0}> UpdateBufferingAndGetFile - Buffer file not found in BufferFileDirectory", identifier);
            }

            return bufferFile;
        }

        /// <summary>
        /// Works out which area the request needs and keeps the current download if it already
        /// covers that area; otherwise it stops the download and starts one for the new area. If
        /// nothing needs buffering, it only stops the download.
        /// </summary>
        private void UpdateBuffering(
            int requestedIndex,
            Func<BufferFileArea, BufferLevel> getBufferLevel,
            uint? minDataRateLimit)
        {
            BufferFileArea newAreaToBuffer;

            lock (syncRoot)
            {
                newAreaToBuffer = GetAreaToBuffer(requestedIndex, minDataRateLimit);

                // Set while syncRoot is held, so BufferLevelChanged handlers run inside this lock
                // here.
                BufferLevel = getBufferLevel(newAreaToBuffer);

                if (newAreaToBuffer != null)
                {
                    // Example: the last area starts at the recording's stopTime, so its start and
                    // stop times are equal; an empty completed file marks that segment, and
                    // nothing is downloaded for it.
                    if (newAreaToBuffer.ExpectedStopTime <= newAreaToBuffer.ExpectedStartTime)
                    {
                        // This can happen at the end of underlying network resource.
                        // We create an empty buffer file here, so that we can tell that the stream is completed.
                        var file = new BufferFile
                                       {
                                           StartTime = newAreaToBuffer.ExpectedStartTime,
                                           StopTime = newAreaToBuffer.ExpectedStartTime,
                                           IsEmpty = true,
                                           IsCompleted = true
                                       };

                        bufferFileDirectory.Add(newAreaToBuffer.StartIndex, file);
                        newAreaToBuffer = null;
                    }
                }

                // The running download already writes the first file of this area at the same data
                // rate limit, so it continues and no restart is needed.
                if (IsBufferingArea(newAreaToBuffer))
                {
                    return;
                }
            }

            // Runs outside the lock because StopBuffering waits for the reader's handlers, which
            // need syncRoot.
            StopBuffering();

            if (newAreaToBuffer != null)
            {
                StartBuffering(newAreaToBuffer);
            }
        }

        /// <summary>
        /// True only while a download runs, the new area has the same data rate limit, and the
        /// segment being buffered now is the new area's start index.
        /// </summary>
        private bool IsBufferingArea(BufferFileArea newAreaToBuffer)
        {
            if (currentBufferArea == null)
            {
                return false;
            }

            return newAreaToBuffer != null
                   && newAreaToBuffer.DataRateLimit == currentBufferArea.DataRateLimit
                   && timeSegments.CurrentBufferingIndex != null
                   && timeSegments.CurrentBufferingIndex.Value == newAreaToBuffer.StartIndex;
        }

        /// <summary>
        /// Does nothing if a download is running or stopping, for example when StopBuffering timed
        /// out, and logs a warning instead.
        /// </summary>
        private void StartBuffering(BufferFileArea newAreaToBuffer)
        {
            lock (syncRoot)
            {
                if (State != EnumBufferState.Stopped)
                {
                    Log.Warn(
                        "<{0}> Cannot start buffering when state is " + State,
                        identifier);
                    return;
                }

                Log.Debug("<{0}> Start buffering: {1}", identifier, newAreaToBuffer);

                State = EnumBufferState.Started;

                currentBufferArea = newAreaToBuffer;
            }

            // Always downloads from the recording's startTime, with an offset that points to the
            // area's expected start; for example, a recording starting at 10:00 and an area
            // starting at 10:05 give an offset of 5 minutes.
            serverConnectionReader.StartDownload(
                sequenceId,
                startTime,
                newAreaToBuffer.ExpectedStopTime,
                newAreaToBuffer.ExpectedStartTime - startTime,
                newAreaToBuffer.IsStartTimeIncluded,
                SpeedRatio,
                newAreaToBuffer.DataRateLimit);
        }

        /// <summary>
        /// Returns null when the directory has nothing left to buffer from requestedIndex onward
        /// for this data rate limit.
        /// </summary>
        private BufferFileArea GetAreaToBuffer(int requestedIndex, uint? minDataRateLimit)
        {
            BufferIndex startPosition =
                bufferFileDirectory.FindNextFileToBuffer(requestedIndex, minDataRateLimit);
            if (startPosition == null)
            {
                Log.Debug("<{0}> No area found to buffer.", identifier);
                return null;
            }

            // The area ends at the next file that is already buffered; if there is none, it runs
            // to MaxCount at the recording's stopTime. Example: start 4 and buffered file at 9
            // give an area 4 to 9, ending at the start time of segment 9.
            BufferIndex stopPosition =
                bufferFileDirectory.FindNextBufferedFile(startPosition.Index, minDataRateLimit)
                ?? new BufferIndex
                               {
                                   Index = bufferFileDirectory.MaxCount,
                                   Time = stopTime
                               };

            // The data rate limit is kept on the area so that IsBufferingArea can compare it and
            // ApplyDataRateLimit can write it to the area's files.
            return new BufferFileArea(this, startPosition, stopPosition)
                       {
                           DataRateLimit = minDataRateLimit
                       };
        }

        /// <summary>
        /// Runs when the reader finishes the area's download normally; it completes the last file,
        /// counts its size and wakes any StopBuffering that is waiting.
        /// </summary>
        private void ServerConnectionReaderCompleted(object sender, ServerConnectionReaderCompletedEventArgs e)
        {
            // With no frames, the current file is marked empty and gets a zero-length span at the
            // area's expected start; both branches do this, and only the log level differs.
            if (!e.HasDataFramesArrived)
            {
                lock (syncRoot)
                {
                    // The last segment's file is expected to be empty when its real start equals
                    // the recording's stop time, so that case is logged as Info and not as a
                    // warning.
                    if (currentBufferArea.StartIndex == bufferFileDirectory.MaxCount - 1)
                    {
                        // The actual start time of that last buffer file is the recordings stop time.
                        // I.e. the start time is actually different from what is written to the buffer file time segment (start time is included in the playback).
                        // And because no data frames came for that last buffer file too, the buffer file is actually empty because the start time equals the stop time.
                        Log.Info(
                            "<{0}> No frames arrived for the last file. This might happen if the actual starttime of the last buffer file is the stop time of the recording.",
                            identifier);
                        currentBufferArea.CurrentFile.IsEmpty = true;
                        currentBufferArea.CurrentFile.StartTime = currentBufferArea.ExpectedStartTime;
                        currentBufferArea.CurrentFile.StopTime = currentBufferArea.ExpectedStartTime;
                    }
                    else
                    {
                        Log.Warn("<{0}> No frames arrived.", identifier);
                        currentBufferArea.CurrentFile.IsEmpty = true;
                        currentBufferArea.CurrentFile.StartTime = currentBufferArea.ExpectedStartTime;
                        currentBufferArea.CurrentFile.StopTime = currentBufferArea.ExpectedStartTime;
                    }
                }
            }

            // Runs outside the lock and throws if currentBufferArea is null.
            CompleteCurrentBufferFile();

            long diskUsageChange;
            lock (syncRoot)
            {
                // The size is read after completion so that it reflects the finished file.
                diskUsageChange = currentBufferArea.CurrentFile.Size;
                
                State = EnumBufferState.Stopped;

                timeSegments.CurrentBufferingIndex = null;
                currentBufferArea = null;

                // Wakes a StopBuffering that is blocked in Monitor.Wait so that it sees the
                // Stopped state.
                Monitor.PulseAll(syncRoot);
            }

            // Normal after the download finishes, because no download is left to wait on.
            BufferLevel = BufferLevel.Normal;

            UpdateDiskUsage(diskUsageChange);
        }

        /// <summary>
        /// A canceled download leaves its last file unfinished, so that file is removed before the
        /// state is reset.
        /// </summary>
        private void ServerConnectionReaderCanceled(object sender, EventArgs e)
        {
            RemoveCurrentBufferFile();

            lock (syncRoot)
            {
                State = EnumBufferState.Stopped;

                timeSegments.CurrentBufferingIndex = null;
                currentBufferArea = null;

                Monitor.PulseAll(syncRoot);
            }
        }

        /// <summary>
        /// Removes the unfinished file and resets the state like a cancel, then decides whether the
        /// error is passed on to subscribers.
        /// </summary>
        private void ServerConnectionReaderErrorOccured(
            object sender,
            ServerConnectionReaderErrorEventArgs e)
        {
            RemoveCurrentBufferFile();

            lock (syncRoot)
            {
                State = EnumBufferState.Stopped;

                timeSegments.CurrentBufferingIndex = null;
                currentBufferArea = null;

                Monitor.PulseAll(syncRoot);
            }

            // Only a recoverable error during non-critical buffering is kept back; a later request
            // calls UpdateBuffering again, and that starts a new download.
            if (bufferLevel == BufferLevel.Critical || !IsRecoverableError(e.RequestStatus))
            {
                OnServerConnectionReaderError(e);
                return;
            }

            Log.Info(
                "<{0}> The buffering is stopped because of an error. The buffering was however not " +
                "critical and there will be a retry later.",
                identifier);
        }

        /// <summary>
        /// Acts only when the filter turns limiting on; once a limit is applied to an area, turning
        /// it off later does not undo it.
        /// </summary>
        private void StatusFrameFilterIsDataRateLimitedChanged(object sender, EventArgs e)
        {
            lock (syncRoot)
            {
                if (statusFrameFilter.IsDataRateLimited)
                {
                    if (currentBufferArea != null)
                    {
                        currentBufferArea.ApplyDataRateLimit();
                    }
                }
            }
        }

        private void OnServerConnectionReaderError(ServerConnectionReaderErrorEventArgs eventArgs)
        {
            RaiseEvent(ServerConnectionReaderError, eventArgs);
        }

        /// <summary>
        /// Throws InvalidOperationException when no area is being buffered, and does nothing more
        /// when the area has no file yet.
        /// </summary>
        private void CompleteCurrentBufferFile()
        {
            BufferFile currentBufferFile;
            lock (syncRoot)
            {
                if (currentBufferArea == null)
                {
                    throw new InvalidOperationException("Buffering has not started");
                }

                currentBufferFile = currentBufferArea.CurrentFile;
            }

            // The completion call runs outside syncRoot.
            if (currentBufferFile != null)
            {
                bufferFileCompletion.CompleteFile(currentBufferFile);
            }
        }

        /// <summary>
        /// Removes the file at the current buffering index from the directory and lowers the disk
        /// usage by its size; it returns early if the area has no file yet.
        /// </summary>
        private void RemoveCurrentBufferFile()
        {
            long diskUsageChange;
            int bufferingIndex;
            lock (syncRoot)
            {
                if (currentBufferArea.CurrentFile == null)
                {
                    return;
                }

                Log.Info(
                    "<{0}> Removing incomplete buffer file. Start time: {1}. Stop time: {2}.",
                    identifier,
                    currentBufferArea.CurrentFile.StartTime,
                    currentBufferArea.CurrentFile.StopTime);

                diskUsageChange = currentBufferArea.CurrentFile.Size;
                // Read under the lock, because the handlers clear this index straight after this
                // method returns.
                bufferingIndex = timeSegments.CurrentBufferingIndex.Value;
            }

            bufferFileDirectory.RemoveAt(bufferingIndex);

            UpdateDiskUsage(-diskUsageChange);
        }

        /// <summary>
        /// Calls the delegate that was passed in, so a handler removed after the call began can
        /// still be invoked once.
        /// </summary>
        private void RaiseEvent<T>(EventHandler<T> handler, T e)
            where T : EventArgs
        {
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// One download's span of segments from startPosition up to but not including stopPosition,
        /// together with the files written during that download in order.
        /// </summary>
        private class BufferFileArea
        {
            private readonly BufferFileManager bufferFileManager;
            private readonly BufferIndex startPosition;
            private readonly BufferIndex stopPosition;
            /// <summary>
            /// Keeps every file of this download so that a data rate limit applied later can be
            /// written to all of them.
            /// </summary>
            private readonly List<BufferFile> bufferFiles = new List<BufferFile>();

            /// <summary>
            /// Once set, each file added later also gets DataRateLimit.
            /// </summary>
            private bool isDataRateLimitUsed;

            public BufferFileArea(
                BufferFileManager bufferFileManager,
                BufferIndex startPosition,
                BufferIndex stopPosition)
            {
                Parameter.RequiresNotNull(bufferFileManager, "bufferFileManager");
                Parameter.RequiresNotNull(startPosition, "startPosition");
                Parameter.RequiresNotNull(stopPosition, "stopPosition");

                this.bufferFileManager = bufferFileManager;
                this.startPosition = startPosition;
                this.stopPosition = stopPosition;
            }

            public uint? DataRateLimit { get; set; }

            public BufferFile CurrentFile { get; private set; }

            public int StartIndex
            {
                get { return startPosition.Index; }
            }

            /// <summary>
            /// An explicit time in the start position wins; otherwise the start time of that
            /// segment is used.
            /// </summary>
            public DateTime ExpectedStartTime
            {
                get
                {
                    return startPosition.Time ?? bufferFileManager.timeSegments.GetSegmentStartTime(startPosition.Index);
                }
            }

            /// <summary>
            /// True when the area begins exactly at a segment boundary, that is, when no explicit
            /// start time was given.
            /// </summary>
            public bool IsStartTimeIncluded
            {
                get
                {
                    return startPosition.Time == null;
                }
            }

            public DateTime ExpectedStopTime
            {
                get
                {
                    return stopPosition.Time ?? bufferFileManager.timeSegments.GetSegmentStartTime(stopPosition.Index);
                }
            }

            /// <summary>
            /// The newest file becomes CurrentFile, which Add, the completion handler and the
            /// removal code all work on.
            /// </summary>
            public void Add(BufferFile bufferFile)
            {
                bufferFiles.Add(bufferFile);
                CurrentFile = bufferFile;

                if (isDataRateLimitUsed)
                {
                    bufferFile.DataRateLimit = DataRateLimit;
                }
            }

            /// <summary>
            /// Writes the area's limit to every file so far, including files already completed, and
            /// makes later Adds do the same.
            /// </summary>
            public void ApplyDataRateLimit()
            {
                isDataRateLimitUsed = true;
                foreach (BufferFile file in bufferFiles)
                {
                    file.DataRateLimit = DataRateLimit;
                }
            }

            public override string ToString()
            {
                return string.Format(
                    CultureInfo.InvariantCulture,
                    "Start index: {0}, Start time: {1:yyyy-MM-dd HH:mm:ss.fffffff}, " +
                    "Stop index {2}, Stop time {3:yyyy-MM-dd HH:mm:ss.fffffff}",
                    startPosition.Index,
                    ExpectedStartTime,
                    stopPosition.Index,
                    ExpectedStopTime);
            }
        }

        /// <summary>
        /// Tracks only the download state, separate from the buffer level.
        /// </summary>
        private enum EnumBufferState
        {
            Stopped,

            Started,

            Stopping
        }
    }
}
