/*
 * Holds the media frames of one recorded sequence, fetched through a ServerConnection, and hands
 * them to a reader by position. A reader gets an IPosition from RequestTimePosition and then calls
 * GetHeaderFrames, GetNextFrame or GetPreviousFrame. When the wanted frame is not buffered,
 * GetNextFrame starts or restarts a download and blocks on syncBuffer until HandleFrameReceived
 * appends a matching frame and pulses. HandleFrameReceived also measures how far the buffer runs
 * ahead of the last read position, posts buffer levels, cancels the download when that lead is too
 * large, and trims old frames; ResumeDownloading restarts the download once the lead shrinks.
 * Reader-facing methods take syncAccess and then syncBuffer, while the connection's event handlers
 * take only syncBuffer.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Threading;

using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.MediaStreaming;

namespace Client.Recording.StreamBuffer
{
    using Client.Recording.StreamBuffer.Private;

    public class RecordingPartialMemoryBuffer : IStreamBuffer
    {
        /// <summary>
        /// HandleFrameReceived runs the memory check only when the data-frame count after trimming
        /// is a multiple of this value, for example at 50, 100 or 150 frames, so the check does not
        /// run on every arrival.
        /// </summary>
        private const int SpeedUpIngestionMagic = 50;

        /// <summary>
        /// Limit for a single Monitor.Wait on syncBuffer in WaitForFrameToArrive and
        /// CancelExistingDownload. A wait that gets no pulse within it raises a Timeout stream
        /// error, and the limit applies to each wait separately, not to the total.
        /// </summary>
        private static readonly TimeSpan FrameReceiveTimeout = TimeSpan.FromSeconds(15.0);

        private readonly IDigitalSignatureStatusChecker digitalSignatureStatusChecker;
        private readonly string uriToken;

        /// <summary>
        /// Mjpeg, H264 and Mpeg4 frames that arrive before the first ordinary data frame or EOS;
        /// once headersComplete is set nothing more is added. They are kept apart from dataFrames,
        /// so trimming, FlushBuffer and Stop leave them in place.
        /// </summary>
        private readonly List<MediaFrame> headerFrames;
        /// <summary>
        /// Frames in arrival order with non-decreasing start times, because HandleFrameReceived
        /// drops out-of-order frames and only EOS is appended unchecked. DataPosition.CurrentNode
        /// points into this list, and DiscardOldFrames removes from its front.
        /// </summary>
        private readonly MediaFrameList dataFrames;
        private readonly int sequenceId;
        
        /// <summary>
        /// Lead thresholds, measured from bufferLastAccessTime: above normal the download is
        /// cancelled and a Normal level posted, above low a Low level is posted, below low
        /// ResumeDownloading restarts, and below critical a Critical level is posted. Normal also
        /// bounds the span kept by DiscardOldFrames.
        /// </summary>
        private readonly TimeSpan bufferNormalDuration;
        private readonly TimeSpan bufferLowDuration;
        private readonly TimeSpan bufferCriticalDuration;
        /// <summary>
        /// How far before a needed position a fresh download starts, how far past the last frame a
        /// position may lie before the download is restarted, and how much already-read data
        /// DiscardOldFrames keeps.
        /// </summary>
        private readonly TimeSpan bufferRestartDelay;

        private readonly ServerConnection serverConnection;
        /// <summary>
        /// Supplied by the creator; a true result makes HandleFrameReceived cancel the download and
        /// raise an OutOfMemory stream error.
        /// </summary>
        private readonly HasBufferedTooMuch checkHasBufferedTooMuch;
        
        /// <summary>
        /// Guards dataFrames, headerFrames and the flags, and is the monitor that waiting readers
        /// sleep on and that the connection handlers pulse.
        /// </summary>
        private readonly object syncBuffer = new object();
        /// <summary>
        /// Serializes reader calls. It stays held while a reader waits on syncBuffer, so a second
        /// reader call blocks until the first returns.
        /// </summary>
        private readonly object syncAccess = new object();

        /// <summary>
        /// Replaced in the constructor; DiscardOldFrames stops trimming when removal would drop
        /// frames this close behind the last read position.
        /// </summary>
        private TimeSpan bufferDiscardMargin = TimeSpan.FromSeconds(4.0);
        /// <summary>
        /// Last level passed to BufferLevelChanged, so the same level is not posted twice in a row.
        /// </summary>
        private BufferLevel? lastPostedBufferLevel = null;

        private DateTime startTime;
        private DateTime stopTime;

        /// <summary>
        /// Absolute time of the reader's most recent GetNextFrame request; every lead and trimming
        /// computation is measured from it.
        /// </summary>
        private DateTime bufferLastAccessTime;

        private bool headersComplete;
        /// <summary>
        /// True once a video frame later than bufferLastAccessTime has arrived; the change from
        /// false to true is what posts a LastAccess level.
        /// </summary>
        private bool hasBufferedLastAccess;

        internal RecordingPartialMemoryBuffer(
            ServerInformation serverInformation,
            IDigitalSignatureStatusChecker digitalSignatureStatusChecker,
            DateTime startTime,
            DateTime stopTime,
            int sequenceId,
            TimeSpan bufferNormalDuration,
            TimeSpan bufferLowDuration,
            TimeSpan bufferCriticalDuration,
            TimeSpan bufferRestartDelay,
            HasBufferedTooMuch hasBufferedTooMuch)
        {
            uriToken = Guid.NewGuid().ToString().Trim('{', '}');
            this.digitalSignatureStatusChecker = digitalSignatureStatusChecker;

            this.stopTime = stopTime;
            this.startTime = startTime;
            this.sequenceId = sequenceId;

            checkHasBufferedTooMuch = hasBufferedTooMuch;

            this.bufferNormalDuration = bufferNormalDuration;
            this.bufferLowDuration = bufferLowDuration;
            this.bufferCriticalDuration = bufferCriticalDuration;
            this.bufferRestartDelay = bufferRestartDelay;

            // Before the first read, leads are measured from the start of the recording.
            bufferLastAccessTime = startTime;

            // A quarter of the normal duration, but at least 4 s: a 10 s normal duration gives
            // max(4, 2.5) = 4 s, a 40 s one gives 10 s.
            bufferDiscardMargin = TimeSpan.FromSeconds(Math.Max(4.0, bufferNormalDuration.TotalSeconds / 4.0));

            dataFrames = new MediaFrameList();
            headerFrames = new List<MediaFrame>();
            headersComplete = false;

            serverConnection = new ServerConnection(serverInformation);
            // Both handlers take only syncBuffer, so they can run while a reader in GetNextFrame
            // sits in Monitor.Wait, which releases syncBuffer.
            serverConnection.FrameReceived += HandleFrameReceived;
            serverConnection.DownloadCompleted += HandleDownloadCompleted;

            // Empty subscribers keep both events non-null, so they are raised below without a null
            // check.
            BufferLevelChanged += (sender, e) => { };
            StreamError += (sender, e) => { };
        }

        public event EventHandler<BufferLevelEventArgs> BufferLevelChanged;
        public event EventHandler<StreamErrorEventArgs> StreamError;

        /// <summary>
        /// Subscriptions go straight to the signature checker, which GetNextFrame feeds through
        /// CheckStatus.
        /// </summary>
        public event EventHandler<FrameTamperedEventArgs> FrameTampered
        {
            add { digitalSignatureStatusChecker.FrameTampered += value; }
            remove { digitalSignatureStatusChecker.FrameTampered -= value; }
        }

        public string UriToken
        {
            get { return uriToken; }
        }

        public DateTime StartTime
        {
            get { return startTime; }
        }

        public DateTime StopTime
        {
            get { return stopTime; }
        }

        /// <summary>
        /// Counts only the data frames; header frames are not included.
        /// </summary>
        public int MemoryUsage
        {
            get { return this.dataFrames.MemoryUsage; }
        }

        /// <summary>
        /// The new position has no node and an offset relative to startTime, and PreRoll is set so
        /// the first GetNextFrame also returns the frames back to the preceding video sync point.
        /// </summary>
        public IPosition RequestTimePosition(TimeSpan offset, bool useQualityControl = false)
        {
            return new DataPosition(startTime) { CurrentNode = null, RequestedPosition = offset, PreRoll = true };
        }

        /// <summary>
        /// Returns the next frame for the position, preceded by pre-roll frames on the first call,
        /// or null on EOS, an EOS-only recording or a failed download. Each call moves the
        /// position's node forward by one.
        /// </summary>
        public IList<MediaFrame> GetNextFrame(IPosition position)
        {
            var dataPosition = (DataPosition)position;
            List<MediaFrame> result;

            lock (this.syncAccess)
            {
                lock (this.syncBuffer)
                {
                    // Set before the lookup so the download logic and HandleFrameReceived measure
                    // the lead from this request; for example, a fresh position 30 s into a
                    // recording that starts at 10:00:00 gives 10:00:30.
                    bufferLastAccessTime = this.GetAbsolutePosition(dataPosition);

                    // A buffer holding nothing but EOS means the server sent no frames;
                    // HandleEndOfStream may then raise MissingFile.
                    if (this.dataFrames.Count == 1 && this.dataFrames.First.Value.MajorFormat == MajorFormat.Eos)
                    {
                        this.HandleEndOfStream(this.dataFrames.First.Value);

                        Log.Warn("GetNextFrame - Recording only contains EOS, recording is considered broken, no more download attempts.");
                        return null;
                    }

                    var nextDataFrameNode = this.GetNextDataFrameNode(dataPosition);
                    if (nextDataFrameNode == null)
                    {
                        Log.Debug("GetNextFrame - Frame {0} not in buffer.", bufferLastAccessTime);
                        // DownloadNextFrame may clear the buffer and reset dataPosition to a fresh
                        // requested offset, then blocks until a matching frame arrives; on success
                        // it fills nextDataFrameNode through the ref.
                        if (!this.DownloadNextFrame(dataPosition, ref nextDataFrameNode))
                        {
                            return null;
                        }
                    }

                    dataPosition.CurrentNode = nextDataFrameNode;

                    if (dataPosition.CurrentNode.Value.MajorFormat != MajorFormat.Eos)
                    {
                        result = new List<MediaFrame>();

                        if (dataPosition.PreRoll)
                        {
                            // The decoder needs the frames from the last video sync point, so
                            // those are placed before the requested frame.
                            AddFramesFromLastSyncPoint(dataPosition, result);
                            dataPosition.PreRoll = false;
                        }

                        result.Add(nextDataFrameNode.Value);

                        // The buffered node gets a copy with the third constructor argument, the
                        // PreRoll flag, set to false, while the caller's list keeps the frame as
                        // it arrived; later reads of this node get the copy.
                        nextDataFrameNode.Value = new MediaFrame(
                            nextDataFrameNode.Value.MajorFormat,
                            nextDataFrameNode.Value.IsSyncPoint,
                            false,
                            nextDataFrameNode.Value.StartTime,
                            nextDataFrameNode.Value.GetData(),
                            nextDataFrameNode.Value.DigitalSignatureValidity);

                        // Reading has just moved bufferLastAccessTime forward, which can drop the
                        // lead below the low duration, so a paused or cancelled download may need
                        // to restart.
                        this.ResumeDownloading();
                        this.digitalSignatureStatusChecker.CheckStatus(result);
                        return result;
                    }

                    this.HandleEndOfStream(dataPosition.CurrentNode.Value);
                    Log.Info("End Of Stream reached in recording.");
                    return null;

                }
            }
        }

        /// <summary>
        /// Steps the position back one node without downloading or changing bufferLastAccessTime.
        /// It returns null when the position has no node or is at the list head, including after
        /// trimming removed the earlier frames.
        /// </summary>
        public IList<MediaFrame> GetPreviousFrame(IPosition position)
        {
            var dataPosition = (DataPosition)position;

            lock (this.syncAccess)
            {
                lock (this.syncBuffer)
                {
                    if (dataPosition.CurrentNode != null && dataPosition.CurrentNode.Previous != null)
                    {
                        var result = new List<MediaFrame>();

                        dataPosition.CurrentNode = dataPosition.CurrentNode.Previous;

                        if (dataPosition.PreRoll)
                        {
                            AddFramesFromLastSyncPoint(dataPosition, result);
                            dataPosition.PreRoll = false;
                        }

                        result.Add(dataPosition.CurrentNode.Value);
                        return result;
                    }
                }
            }
         
            return null;
        }

        /// <summary>
        /// Gets the header frames, downloading the first frame if the headers are not already received.
        /// </summary>
        /// <param name="position">A IPosition to use as a starting valid position.</param>
        /// <returns>An IList of headerframes, null if no frame could be retrieved.</returns>
        public IList<MediaFrame> GetHeaderFrames(IPosition position)
        {
            lock (syncAccess)
            {
                // HandleFrameReceived sets headersComplete on the first data frame or EOS, so
                // after that the list no longer changes and is returned as is, not as a copy.
                if (headersComplete)
                {
                    return this.headerFrames;
                }

                // The copy keeps the caller's position where it was; the read still updates
                // bufferLastAccessTime. A non-null result means a data frame was buffered, which
                // also means the header list is complete.
                var newPosition = ((DataPosition)position).Copy();
                if (GetNextFrame(newPosition) != null)
                {
                    Log.Debug("GetHeaderFrames - Got {0} header frames.", this.headerFrames.Count);
                    return headerFrames;
                }

                Log.Debug("GetHeaderFrames - Failed to get header frames!");
                return null;
            }
        }

        /// <summary>
        /// Returns at most one range, from the first to the last buffered frame's start; when the
        /// last frame is EOS the range ends at stopTime.
        /// </summary>
        public IList<BufferedRange> GetBufferedRanges()
        {
            lock (syncBuffer)
            {
                var ranges = new List<BufferedRange>();
                if (dataFrames.Count > 0)
                {
                    ranges.Add(new BufferedRange { StartTime = dataFrames.First.Value.StartTime, StopTime = dataFrames.Last.Value.StartTime });
                }

                return ranges;
            }
        }

        /// <summary>
        /// A position just before the recording, less than the normal duration ahead of startTime,
        /// prefetches from the start; one more than the normal duration outside the recording
        /// flushes. With start 10:00:00 and a 20 s normal duration, 09:59:50 prefetches, 09:59:30
        /// flushes and 10:00:05 does nothing.
        /// </summary>
        public void PrepareBufferingForPosition(DateTime position)
        {
            lock (this.syncAccess)
            {
                if (position < this.startTime && position + this.bufferNormalDuration > this.startTime)
                {
                    this.PrepareBufferingAheadOfPosition(position);
                }
                else if (position < this.startTime - this.bufferNormalDuration || position > this.stopTime + this.bufferNormalDuration)
                {
                    this.PrepareBufferFlush(position);
                }
            }
        }

        public void FlushBuffer()
        {
            lock (syncAccess)
            {
                lock (syncBuffer)
                {
                    // Only data frames are cleared; header frames stay. A position whose node has
                    // left the list (List is null) is then treated like a fresh position by
                    // GetNextDataFrameNode.
                    dataFrames.Clear();
                }
            }
        }

        /// <summary>
        /// Downloads are started on demand by GetNextFrame and PrepareBufferingForPosition.
        /// </summary>
        public void Start()
        {
        }

        /// <summary>
        /// Cancels the download without waiting for it to end, then clears the data frames; header
        /// frames are kept.
        /// </summary>
        public void Stop()
        {
            lock (syncAccess)
            {
                lock (syncBuffer)
                {
                    if (serverConnection.IsBusy)
                    {
                        serverConnection.CancelDownload();
                    }

                    this.dataFrames.Clear();
                }
            }
        }

        public void FinishedReading(IPosition position)
        {
        }

        /// <summary>
        /// Cancels the download but keeps the buffer; the next GetNextFrame calls
        /// ResumeDownloading, which restarts it if the lead is below the low duration.
        /// </summary>
        public void PauseBuffering()
        {
            lock (syncAccess)
            {
                lock (syncBuffer)
                {
                    if (serverConnection.IsBusy)
                    {
                        serverConnection.CancelDownload();
                    }
                }
            }
        }

        private void HandleDownloadCompleted(object sender, DownloadCompletedEventArgs e)
        {
            StreamErrorEventArgs errorArgs = null;

            lock (this.syncBuffer)
            {
                // Wakes readers in WaitForFrameToArrive and CancelExistingDownload so they
                // re-check IsBusy now that the download has ended.
                Monitor.PulseAll(this.syncBuffer);

                if (e.Exception != null)
                {
                    errorArgs = new StreamErrorEventArgs(this.serverConnection.RequestStatus);
                }
            }

            // StreamError is raised after leaving syncBuffer, so its handlers do not run inside
            // the buffer lock.
            if (errorArgs != null)
            {
                StreamError(this, errorArgs);
            }
        }

        /// <summary>
        /// Runs for each frame the connection delivers: stores it, updates the last-access flag and
        /// buffer level, trims, pulses waiting readers, and then outside the lock posts the level
        /// and runs the memory check.
        /// </summary>
        private void HandleFrameReceived(object sender, MediaFrameEventArgs e)
        {
            var mediaFrame = e.MediaFrame;
            var postDiscardEvent = false;

            BufferLevel? bufferEvent = null;

            lock (this.syncBuffer)
            {
                if (mediaFrame.MajorFormat == MajorFormat.Eos && this.dataFrames.Count > 0)
                {
                    var lastFrameTime = this.dataFrames.Last.Value.StartTime;
                    var lastFrameAsString = lastFrameTime.ToString("hh:mm:ss.fffffff", CultureInfo.InvariantCulture);
                    var endOfStreamAsString = this.stopTime.ToString("hh:mm:ss.fffffff", CultureInfo.InvariantCulture);
                    Log.Info("Buffer received EOS, last data frame {0}, recording end is {1}.", lastFrameAsString, endOfStreamAsString);
                }

                switch (mediaFrame.MajorFormat)
                {
                    // Codec frames are collected as headers until the first data frame or EOS and
                    // are never added to dataFrames.
                    case MajorFormat.Mjpeg:
                    case MajorFormat.H264:
                    case MajorFormat.Mpeg4:
                        if (!headersComplete)
                        {
                            this.headerFrames.Add(mediaFrame);
                        }

                        break;
                    case MajorFormat.Eos:
                        // EOS is restamped with stopTime so it sorts after the data and
                        // GetBufferedRanges and GetAbsolutePosition report the recording end; it
                        // is appended without the ordering check.
                        mediaFrame = new MediaFrame(
                            mediaFrame.MajorFormat,
                            mediaFrame.IsSyncPoint,
                            mediaFrame.PreRoll,
                            this.stopTime,
                            mediaFrame.GetData(),
                            mediaFrame.DigitalSignatureValidity);
                        this.dataFrames.AddLast(mediaFrame);
                        headersComplete = true;
                        break;
                    default:
                        // A frame is appended only if it is later than the tail, or has the same
                        // time but a different format. With the tail a video frame at 12.000, an
                        // audio frame at 12.000 is kept, while a video frame at 12.000 or any
                        // frame at 11.960 is dropped; this skips frames already held, such as the
                        // frame at the offset ResumeDownloading restarts from.
                        if (this.dataFrames.Last == null
                            || this.dataFrames.Last.Value.StartTime < mediaFrame.StartTime
                            || (this.dataFrames.Last.Value.StartTime == mediaFrame.StartTime
                                && this.dataFrames.Last.Value.MajorFormat != mediaFrame.MajorFormat))
                        {
                            this.dataFrames.AddLast(mediaFrame);
                        }
                        else
                        {
                            Log.Debug(
                                "ServerConnection_TaskProgressChanged - Got overlapping frame {0}",
                                mediaFrame.StartTime.ToString("hh:mm:ss.fffffff", CultureInfo.InvariantCulture));                            
                        }

                        // Called before headersComplete is set, so the header list is logged only
                        // once.
                        DebugOutputHeaders(mediaFrame);

                        headersComplete = true;
                        break;
                }

                if (mediaFrame.MajorFormat == MajorFormat.Video)
                {
                    // For example, with the last read at 10:00:10 a video frame at 10:00:11 sets
                    // the flag and posts LastAccess; after a seek moves the read point to
                    // 10:00:20, the next earlier video frame clears it so it can fire again.
                    if (hasBufferedLastAccess && mediaFrame.StartTime < bufferLastAccessTime)
                    {
                        hasBufferedLastAccess = false;
                    }
                    else if (!hasBufferedLastAccess && mediaFrame.StartTime > bufferLastAccessTime)
                    {
                        hasBufferedLastAccess = true;
                        bufferEvent = BufferLevel.LastAccess;
                    }
                }

                if (mediaFrame.MajorFormat == MajorFormat.Video || mediaFrame.MajorFormat == MajorFormat.Audio)
                {
                    // With normal 20 s, low 10 s, critical 3 s and the last read at 10:00:00, a
                    // frame at 10:00:25 cancels the download and posts Normal, 10:00:15 posts Low,
                    // 10:00:02 posts Critical, and 10:00:05 posts nothing. Critical is not chosen
                    // over a LastAccess just set for this frame, but Normal and Low replace it.
                    if (mediaFrame.StartTime - bufferLastAccessTime > this.bufferNormalDuration)
                    {
                        Log.Info("Buffer level is normal, stopping download. Download will be resumed later.");
                        serverConnection.CancelDownload();

                        bufferEvent = BufferLevel.Normal;
                    }
                    else if (mediaFrame.StartTime - bufferLastAccessTime > this.bufferLowDuration)
                    {
                        bufferEvent = BufferLevel.Low;
                    }
                    else if (mediaFrame.StartTime - bufferLastAccessTime < this.bufferCriticalDuration && bufferEvent != BufferLevel.LastAccess)
                    {
                        bufferEvent = BufferLevel.Critical;
                    }
                }
                else if (mediaFrame.MajorFormat == MajorFormat.Eos)
                {
                    // Nothing more will arrive after EOS, so the buffer counts as full.
                    bufferEvent = BufferLevel.Normal;
                }

                DiscardOldFrames();
                // Computed after trimming, from the count that remains.
                postDiscardEvent = this.dataFrames.Count % SpeedUpIngestionMagic == 0;

                // Wakes readers in WaitForFrameToArrive to test the new tail.
                Monitor.PulseAll(this.syncBuffer);
            }

            if (bufferEvent.HasValue)
            {
                // Raised outside syncBuffer and only when the level differs from the last one
                // posted.
                if (!lastPostedBufferLevel.HasValue || lastPostedBufferLevel.Value != bufferEvent.Value)
                {
                    lastPostedBufferLevel = bufferEvent;

                    BufferLevelChanged(this, new BufferLevelEventArgs(this, bufferEvent.Value));
                }
            }

            if (postDiscardEvent && checkHasBufferedTooMuch())
            {
                Log.Warn("System is low on memory, aborting playback buffering.");
                serverConnection.CancelDownload();

                StreamError(this, new StreamErrorEventArgs(StreamErrorCode.OutOfMemory));
            }
        }

        /// <summary>
        /// Drops whole groups from the front while the buffer spans more than the normal duration.
        /// It stops when the first frame is within bufferRestartDelay of the last read, or when
        /// removing up to the next video sync point would reach within bufferDiscardMargin of it.
        /// With normal 20 s, delay and margin 5 s, frames 10:00:00–10:00:25, video sync points at
        /// :00, :04, :08 and the last read at :12, the group before :04 goes, then the group before
        /// :08 is kept because :12 − :07.96 ≤ 5 s.
        /// </summary>
        private void DiscardOldFrames()
        {
            lock (this.syncBuffer)
            {
                while (this.dataFrames.Count > 0 && this.dataFrames.Last.Value.StartTime - this.dataFrames.First.Value.StartTime > bufferNormalDuration)
                {
                    if (bufferLastAccessTime - this.dataFrames.First.Value.StartTime <= this.bufferRestartDelay)
                    {
                        break;
                    }

                    var node = this.dataFrames.First;
                    // Stops on the frame just before the next video sync point, so after removal
                    // the list starts at a sync point; audio sync points do not count. With no
                    // later sync point it reaches the tail, and removal can empty the list.
                    while (node.Next != null && (!node.Next.Value.IsSyncPoint || node.Next.Value.MajorFormat == MajorFormat.Audio)) 
                    {
                        node = node.Next;
                    }

                    if (bufferLastAccessTime - node.Value.StartTime <= this.bufferDiscardMargin)
                    {
                        break;
                    }

                    while (this.dataFrames.First != node)
                    {
                        this.dataFrames.RemoveFirst();
                    }

                    this.dataFrames.RemoveFirst();
                }
            }
        }
        
        private void DebugOutputHeaders(MediaFrame frame)
        {
            if (!this.headersComplete)
            {
                Log.Debug("ServerConnection_TaskProgressChanged - Headers complete! {0}", frame.MajorFormat);

                foreach (var headerFrame in this.headerFrames)
                {
                    Log.Debug("ServerConnection_TaskProgressChanged - Got header {0}.", headerFrame.MajorFormat);
                }
            }
        }

        /// <summary>
        /// Same order as DataPosition.Position (current node, then requested offset), except that
        /// with neither set it uses the first buffered frame before falling back to startTime.
        /// </summary>
        private DateTime GetAbsolutePosition(DataPosition position)
        {
            DateTime date = startTime;
            lock (syncBuffer)
            {
                if (position.CurrentNode != null)
                {
                    date = position.CurrentNode.Value.StartTime;
                }
                else if (position.RequestedPosition != null)
                {
                    date = startTime + position.RequestedPosition.Value;
                }
                else if (dataFrames.Count > 0)
                {
                    date = dataFrames.First.Value.StartTime;
                }
            }

            return date;
        }

        [SuppressMessage("Microsoft.StyleCop.CSharp.ReadabilityRules", "SA1108:BlockStatementsMustNotContainEmbeddedComments", Justification = "Not author of this code and did not want to remove the comments.")]
        private LinkedListNode<MediaFrame> GetNextDataFrameNode(DataPosition dataPosition)
        {
            lock (syncBuffer)
            {
                if (dataPosition.CurrentNode != null && dataPosition.CurrentNode.List != null)
                {
                    var node = dataPosition.CurrentNode;
                    if (node.Next != null && node.Value.StartTime == node.Next.Value.StartTime && node.Next.Value.MajorFormat != MajorFormat.Eos)
                    {
                        // We only have this warning to check when something changes in backend.
                        Log.Debug("GetDataFrameNode - Next frame has duplicate timestamp!");
                    }

                    return dataPosition.CurrentNode.Next;
                }

                if (dataFrames.Count > 0)
                {
                    var frameDateTime = GetAbsolutePosition(dataPosition);
                    Log.Debug("GetDataFrameNode - Searching buffered frames for position {0}", frameDateTime);

                    // If we have frames in the buffer and the request position falls within the buffered frames
                    if (frameDateTime >= dataFrames.First.Value.StartTime
                        && (frameDateTime <= dataFrames.Last.Value.StartTime || dataFrames.Last.Value.MajorFormat == MajorFormat.Eos))
                    {
                        // Linear scan returning the first video frame at or after the time, or the
                        // first EOS; audio frames never match.
                        for (var node = dataFrames.First; node != null; node = node.Next)
                        {
                            if (IsMatchingFrame(node, frameDateTime))
                            {
                                Log.Debug("GetDataFrameNode - Found node, {0}.", node.Value.StartTime);
                                return node;
                            }
                        }
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Walks back from the current node to the nearest video sync point, inserting each frame
        /// at the front so the result stays in stream order and starts at the sync point. For a
        /// video frame at :05.04 preceded by audio, video, and a video sync point at :04, the
        /// result becomes [sync, video, audio]; a current video sync point adds nothing. Reaching
        /// the list head logs an error and leaves the frames inserted so far.
        /// </summary>
        private static void AddFramesFromLastSyncPoint(DataPosition dataPosition, List<MediaFrame> result)
        {
            var frameNode = dataPosition.CurrentNode;
            while (!frameNode.Value.IsSyncPoint || frameNode.Value.MajorFormat == MajorFormat.Audio)
            {
                frameNode = frameNode.Previous;
                if (frameNode == null)
                {
                    Log.Error("AddPreRollFrames - Corrupt stream.");
                    return;
                }

                result.Insert(0, frameNode.Value);
            }
        }

        private void ResumeDownloading()
        {
            lock (this.syncBuffer)
            {
                // Restarts only when idle, the buffer is non-empty, the lead is below the low
                // duration and the tail is not EOS. With start 10:00:00, last frame 10:00:18, last
                // read 10:00:10 and low 10 s, the 8 s lead restarts the download at offset 18 s.
                if (!serverConnection.IsBusy && this.dataFrames.Last != null && (this.dataFrames.Last.Value.StartTime - this.bufferLastAccessTime) < bufferLowDuration && this.dataFrames.Last.Value.MajorFormat != MajorFormat.Eos)
                {
                    var startOffset = this.dataFrames.Last.Value.StartTime - this.startTime;
                    var absoluteLatestBufferedFrameTimeAsString = this.dataFrames.Last.Value.StartTime.ToString("hh:mm:ss.fffffff", CultureInfo.InvariantCulture);
                    Log.Info("ResumeDownloading - Continuing download from frame {0}.", absoluteLatestBufferedFrameTimeAsString);

                    serverConnection.StartDownloadAsyncronously(this.sequenceId, this.startTime, this.stopTime, startOffset, true, 1.0);
                }
            }
        }

        [SuppressMessage("Microsoft.StyleCop.CSharp.ReadabilityRules", "SA1118:ParameterMustNotSpanMultipleLines", Justification = "Could not find a better solution")]
        private bool DownloadNextFrame(DataPosition dataPosition, ref LinkedListNode<MediaFrame> node)
        {
            lock (this.syncBuffer)
            {
                var debugDownloadStarted = false;
                if (!this.StartDownloadIfNeeded(dataPosition, ref debugDownloadStarted))
                {
                    return false;
                }

                if (!this.WaitForFrameToArrive(dataPosition))
                {
                    return false;
                }

                node = this.GetNextDataFrameNode(dataPosition);

                if (node == null)
                {
                    if (this.dataFrames.Count == 1 && this.dataFrames.First.Value.MajorFormat == MajorFormat.Eos)
                    {
                        this.HandleEndOfStream(this.dataFrames.First.Value);

                        Log.Warn("DownloadNextFrame - Failed to get next frame, recording only contains EOS.");
                        return false;
                    }

                    if (this.dataFrames.Count > 0)
                    {
                        // debugDownloadStarted is true only if this call began a fresh download;
                        // if the first frame received is still later than the recording start, the
                        // server's data is reported as inconsistent.
                        if (debugDownloadStarted && this.startTime < this.dataFrames.First.Value.StartTime)
                        {
                            Log.Error(
                                "DownloadNextFrame - Failed to get requested frames, start time is {0}, first frame is {1}, dataPosition {2}.",
                                this.startTime.ToString("MM/dd/yyyy HH:mm:ss.fffffff", CultureInfo.InvariantCulture),
                                this.dataFrames.First.Value.StartTime.ToString("MM/dd/yyyy HH:mm:ss.fffffff", CultureInfo.InvariantCulture),
                                dataPosition.Position.ToString("MM/dd/yyyy HH:mm:ss.fffffff", CultureInfo.InvariantCulture));

                            this.ErrorDumpBufferState();
                            Log.Error("Invalid recording from server, recording start time is before first frame start time!");

                            return false;
                        }
                    }

                    Log.Error(
                        "DownloadNextFrame - Unknown failure, start time is {0}, first frame is {1}, dataPosition {2}.",
                        this.startTime.ToString("MM/dd/yyyy HH:mm:ss.fffffff", CultureInfo.InvariantCulture),
                        this.dataFrames.First.Value.StartTime.ToString("MM/dd/yyyy HH:mm:ss.fffffff", CultureInfo.InvariantCulture),
                        dataPosition.Position.ToString("MM/dd/yyyy HH:mm:ss.fffffff", CultureInfo.InvariantCulture));

                    this.ErrorDumpBufferState();

                    Log.Error("Failed to obtain correct frame, when we should have a matching frame!");
                    return false;
                }

                return true;
            }
        }

        [SuppressMessage("Microsoft.StyleCop.CSharp.ReadabilityRules", "SA1118:ParameterMustNotSpanMultipleLines", Justification = "Could not find a better solution")]
        private void ErrorDumpBufferState()
        {
            lock (this.syncBuffer)
            {
                Log.Error("DumpRecordingError - Buffer last access time {0}", this.bufferLastAccessTime.ToString("MM/dd/yyyy HH:mm:ss.fffffff", CultureInfo.InvariantCulture));
                Log.Error("DumpRecordingError - Downloader start time {0}, stop time {1}, position {2}, seqId {3}", this.serverConnection.StartTime.ToString("MM/dd/yyyy HH:mm:ss.fffffff", CultureInfo.InvariantCulture), this.serverConnection.StopTime.ToString("MM/dd/yyyy HH:mm:ss.fffffff", CultureInfo.InvariantCulture), this.serverConnection.Position.TotalMilliseconds, this.serverConnection.SequenceId);

                if (this.headerFrames != null)
                {
                    Log.Error("DumpRecordingError - Headers,");

                    foreach (var frame in this.headerFrames)
                    {
                        Log.Error(() => string.Format(CultureInfo.InvariantCulture, "DumpRecordingError - Frame {0} {3} {5} {1} {2} ({4})", frame.MajorFormat, frame.PreRoll ? "PreRoll" : string.Empty, frame.IsSyncPoint ? "SyncPoint" : string.Empty, frame.StartTime.ToString("MM/dd/yyyy HH:mm:ss.fffffff", CultureInfo.InvariantCulture), frame.StartTime.Ticks, frame.StartTime.Kind));
                    }
                }

                if (this.dataFrames != null)
                {
                    Log.Error("DumpRecordingError - Data frames,");
                    foreach (var frame in this.dataFrames)
                    {
                        Log.Error(() => string.Format(CultureInfo.InvariantCulture, "DumpRecordingError - Frame {0} {3} {5} {1} {2} ({4})", frame.MajorFormat, frame.PreRoll ? "PreRoll" : string.Empty, frame.IsSyncPoint ? "SyncPoint" : string.Empty, frame.StartTime.ToString("MM/dd/yyyy HH:mm:ss.fffffff", CultureInfo.InvariantCulture), frame.StartTime.Ticks, frame.StartTime.Kind));
                    }
                }
            }
        }

        /// <summary>
        /// Restarts the download when the connection is idle, when the needed time is before the
        /// first buffered frame, or when it lies more than bufferRestartDelay past the last one;
        /// otherwise the running download is expected to reach it. Returns false only when
        /// cancelling the old download times out.
        /// </summary>
        private bool StartDownloadIfNeeded(DataPosition dataPosition, ref bool debugDownloadStarted)
        {
            lock (this.syncBuffer)
            {
                var absoluteNeededBufferPosition = this.GetAbsolutePosition(dataPosition);

                if ((!serverConnection.IsBusy)
                    || (this.dataFrames.First != null && this.dataFrames.First.Value.StartTime > absoluteNeededBufferPosition)
                    || (this.dataFrames.Last != null && absoluteNeededBufferPosition - this.dataFrames.Last.Value.StartTime > this.bufferRestartDelay))
                {
                    if (!this.CancelExistingDownload())
                    {
                        return false;
                    }

                    // Cleared after the old download has stopped, so no late frame from it lands
                    // in the new buffer.
                    dataFrames.Clear();

                    // The position's node belonged to the cleared list, so it is turned back into
                    // a fresh requested offset with pre-roll.
                    if (dataPosition.CurrentNode != null)
                    {
                        Log.Info("StartDownloadIfNeeded - Flushed buffer, resetting position marker.");

                        dataPosition.PreRoll = true;
                        dataPosition.RequestedPosition = absoluteNeededBufferPosition - this.startTime;
                        dataPosition.CurrentNode = null;
                    }

                    // Starting bufferRestartDelay early gives pre-roll earlier frames to walk back
                    // through. With start 10:00:00 and a 5 s delay, a need at 10:01:00 starts at
                    // 55 s, and one at 10:00:03 gives −2 s, clamped to zero.
                    var relativeNeededBufferPosition = absoluteNeededBufferPosition - this.startTime - bufferRestartDelay;
                    if (relativeNeededBufferPosition < TimeSpan.Zero)
                    {
                        relativeNeededBufferPosition = TimeSpan.Zero;
                    }

                    Log.Info("StartDownloadIfNeeded - Starting download for position {0}.", relativeNeededBufferPosition);
                    this.serverConnection.StartDownloadAsyncronously(this.sequenceId, this.startTime, this.stopTime, relativeNeededBufferPosition, true, 1.0);
                    debugDownloadStarted = true;
                }
                else
                {
                    Log.Debug("StartDownloadIfNeeded - Current download will get frame soon.");
                }

                return true;
            }
        }

        private bool WaitForFrameToArrive(DataPosition dataPosition)
        {
            lock (this.syncBuffer)
            {
                // The tail must be a video frame at least 1 ms past the position, or EOS: for
                // 10:00:30.000 a video tail at 10:00:30.001 suffices, one at 10:00:30.000 does
                // not.
                var absoluteNeededBufferPosition = GetAbsolutePosition(dataPosition) + TimeSpan.FromMilliseconds(1);
                if (HasFrameArrived(absoluteNeededBufferPosition))
                {
                    return true;
                }

                do
                {
                    Log.Debug("WaitForFrameToArrive - Waiting for frame to arrive.");
                    // Wait releases syncBuffer fully even though callers hold it nested, so the
                    // handlers can append; syncAccess stays held. Every frame arrival and download
                    // end pulses, and the loop re-checks each time.
                    var hasReleased = Monitor.Wait(syncBuffer, FrameReceiveTimeout);
                    if (HasFrameArrived(absoluteNeededBufferPosition))
                    {
                        return true;
                    }

                    if (!hasReleased)
                    {
                        Log.Warn("WaitForFrameToArrive - Timeout while waiting for new frame to arrive. Status: {0}.", this.serverConnection.RequestStatus);

                        StreamError(this, new StreamErrorEventArgs(StreamErrorCode.Timeout));
                        return false;
                    }
                }
                while (serverConnection.IsBusy);

                Log.Warn("WaitForFrameToArrive - Server connection has stopped unexpectedly. Status: {0}.", this.serverConnection.RequestStatus);
                return false;
            }
        }

        /// <summary>
        ///  Only to be called within lock of syncBuffer.
        /// </summary>
        /// <param name="datePosition">Date positon in playback.</param>
        /// <returns>True if frame has arrived, otherwise false.</returns>
        private bool HasFrameArrived(DateTime datePosition)
        {
            // Only the tail is tested, since data frames are appended in increasing time.
            lock (this.syncBuffer)
            {
                return IsMatchingFrame(this.dataFrames.Last, datePosition);
            }
        }

        /// <summary>
        /// EOS always matches; otherwise only a video frame at or after the time does. Null and
        /// audio frames never match.
        /// </summary>
        private static bool IsMatchingFrame(LinkedListNode<MediaFrame> frame, DateTime datePosition)
        {
            if (frame != null)
            {
                if (frame.Value.MajorFormat == MajorFormat.Eos
                    || (frame.Value.MajorFormat == MajorFormat.Video && frame.Value.StartTime >= datePosition))
                {
                    Log.Debug("IsMatchingFrame - Matched frame {0}.", frame.Value.StartTime);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Cancels and then waits until IsBusy clears, woken by the pulses from
        /// HandleDownloadCompleted or HandleFrameReceived. A wait with no pulse within
        /// FrameReceiveTimeout raises Timeout and returns false.
        /// </summary>
        private bool CancelExistingDownload()
        {
            lock (this.syncBuffer)
            {
                if (serverConnection.IsBusy)
                {
                    Log.Info("CancelExistingDownload - Canceling current download.");
                    serverConnection.CancelDownload();
                    while (serverConnection.IsBusy)
                    {
                        var hasReleased = Monitor.Wait(syncBuffer, FrameReceiveTimeout);
                        if (!hasReleased)
                        {
                            Log.Warn("CancelExistingDownload - Waiting for cancel to complete timed out (IsBusy: {0} Status: {1})", this.serverConnection.IsBusy, this.serverConnection.RequestStatus);
                            StreamError(this, new StreamErrorEventArgs(StreamErrorCode.Timeout));
                            return false;
                        }
                    }

                    Log.Info("CancelExistingDownload - Cancel complete.");
                }

                return true;
            }
        }

        /// <summary>
        /// Called whenever a reader meets an EOS frame, including the EOS-only buffer in
        /// GetNextFrame and DownloadNextFrame.
        /// </summary>
        private void HandleEndOfStream(MediaFrame frame)
        {
            var frameData = frame.GetData();
            // The first byte of the EOS payload holds the end-of-stream kind. Only NoContentAvailable
            // (nothing recorded) is reported, as MissingFile.
            var eosType = (EndOfStreamDescription)frameData[0];

            if (eosType == EndOfStreamDescription.NoContentAvailable)
            {
                StreamError(this, new StreamErrorEventArgs(StreamErrorCode.MissingFile));
            }
        }

        /// <summary>
        /// Clears the data frames only when no download is running; while one is, the buffer is
        /// left as is and only a log line notes it.
        /// </summary>
        private void PrepareBufferFlush(DateTime position)
        {
            lock (this.syncBuffer)
            {
                if (dataFrames.Count > 0)
                {
                    if (!this.serverConnection.IsBusy)
                    {
                        dataFrames.Clear();
                        Log.Debug(
                            "PrepareBufferFlush - Flushing buffer, position {0}, {1} -- {2}.",
                            position.ToString("hh:mm:ss.fffffff", CultureInfo.InvariantCulture),
                            this.startTime.ToString("hh:mm:ss.fffffff", CultureInfo.InvariantCulture),
                            this.stopTime.ToString("hh:mm:ss.fffffff", CultureInfo.InvariantCulture));
                    }
                    else
                    {
                        Log.Debug(
                            "PrepareBufferFlush - Can't flush buffer, position {0}, {1} -- {2}.",
                            position.ToString("hh:mm:ss.fffffff", CultureInfo.InvariantCulture),
                            this.startTime.ToString("hh:mm:ss.fffffff", CultureInfo.InvariantCulture),
                            this.stopTime.ToString("hh:mm:ss.fffffff", CultureInfo.InvariantCulture));
                    }
                }
            }
        }

        [SuppressMessage("Microsoft.StyleCop.CSharp.ReadabilityRules", "SA1118:ParameterMustNotSpanMultipleLines", Justification = "Could not find a better solution")]
        private void PrepareBufferingAheadOfPosition(DateTime position)
        {
            lock (this.syncBuffer)
            {
                if (dataFrames.Count == 0  
                    || this.dataFrames.Last.Value.StartTime - position < bufferLowDuration
                    || this.dataFrames.First.Value.StartTime > position)
                {
                    var startOffset = position - this.startTime;
                    if (startOffset < TimeSpan.Zero)
                    {
                        startOffset = TimeSpan.Zero;
                    }

                    Log.Debug(
                        "PrepareBufferingAheadOfPosition - Position {0}/{1}, starting {2} at {3}.",
                        position.ToString("hh:mm:ss.fffffff", CultureInfo.InvariantCulture),
                        (position + bufferNormalDuration).ToString("hh:mm:ss.fffffff", CultureInfo.InvariantCulture),
                        this.startTime.ToString("hh:mm:ss.fffffff", CultureInfo.InvariantCulture),
                        startOffset);

                    var playerPosition = RequestTimePosition(startOffset);
                    GetNextFrame(playerPosition);
                }
            }
        }

        internal delegate bool HasBufferedTooMuch();

        /// <summary>
        /// Reader cursor: before the first read it holds an offset from startTime; afterwards
        /// CurrentNode points into dataFrames.
        /// </summary>
        protected class DataPosition : IPosition
        {
            private readonly DateTime startTime;

            private LinkedListNode<MediaFrame> currentNode;

            private bool preRoll;

            private TimeSpan? requestedPosition;

            public DataPosition(DateTime startTime)
            {
                this.startTime = startTime;
            }

            public TimeSpan? RequestedPosition
            {
                get { return requestedPosition; }
                set { requestedPosition = value; }
            }

            public bool PreRoll
            {
                get { return preRoll; }
                set { preRoll = value; }
            }

            public LinkedListNode<MediaFrame> CurrentNode
            {
                get { return currentNode; }
                set { currentNode = value; }
            }

            /// <summary>
            /// Zero until a node is set, even if a requested offset exists; with a node at 10:00:12
            /// and start 10:00:00 it is 12 s.
            /// </summary>
            public TimeSpan Offset
            {
                get
                {
                    if (this.currentNode != null)
                    {
                        return this.currentNode.Value.StartTime - this.startTime;
                    }

                    return TimeSpan.Zero;
                }
            }

            /// <summary>
            /// Prefers the current node's time, then startTime plus the requested offset, then
            /// startTime.
            /// </summary>
            public DateTime Position
            {
                get
                {
                    if (this.currentNode != null)
                    {
                        return this.currentNode.Value.StartTime;
                    }

                    if (this.requestedPosition != null)
                    {
                        return this.startTime + this.requestedPosition.Value;
                    }

                    return this.startTime;
                }
            }

            /// <summary>
            /// Shallow: the copy points at the same node, so advancing either copy leaves the other
            /// in place.
            /// </summary>
            public DataPosition Copy()
            {
                return new DataPosition(this.startTime)
                {
                    currentNode = this.currentNode,
                    preRoll = this.preRoll,
                    requestedPosition = this.requestedPosition,
                };
            }
        }
    }
}
