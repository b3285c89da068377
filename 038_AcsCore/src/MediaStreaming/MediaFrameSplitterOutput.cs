using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Telvonex.Core.Logging;
using Telvonex.MediaStreaming;
using Telvonex.MediaStreaming.MediaExceptions;


namespace AcsCore.MediaStreaming
{

    /// <summary>
    /// A media frame splitter output.
    /// This object is used by the splitter to provide each client with its own output.
    /// </summary>
    /// <remarks>
    /// It expects to contain a media description for each included media frame type,
    /// initialized with an empty Type. This way it may wait for the corresponding
    /// synchronization point for that type of media frame.
    /// </remarks>
    internal sealed class MediaFrameSplitterOutput : IMediaFrameSplitterOutput
    {
        private readonly ILog log = Log.Create();

        private static readonly IReadOnlyList<MediaFrame> InitialFrames = new MediaFrame[0];

        private readonly IMediaFrameSplitter owner;
        private readonly ConcurrentQueue<MediaFrame> frameQueue;
        private readonly object disposeLock = new object();
        private readonly MediaFrameSplitter.IsSplitterBufferOverflown isBufferOverflown;
        private readonly bool waitUntilSyncPoint;
        private readonly TimeSpan? frameReadTimeout;
        private CancellationTokenSource cts;
        private Semaphore frameSemaphore;

        private bool hasSeenSyncFrame;
        private bool aborted;
        private bool disconnected;
        private bool isDisposed;
        private bool hasBufferOverflown;

        /// <summary>
        /// Initializes a new instance of the <see cref="MediaFrameSplitterOutput"/> class.
        /// </summary>
        /// <param name="owner">
        ///   The <see cref="MediaFrameSplitter"/> instance from which this is output.
        /// </param>
        /// <param name="mediaTypes">
        ///   The configured media types of the output.
        /// </param>
        /// <param name="frameReadTimeout">
        ///   The maximum time to wait for a new frame. Reading new frames is a cancellable blocking operation.
        ///   This parameter sets the read timeout of that operation. A default value can be used in combination
        ///   with <see cref="Abort"/> to make the read operation eternal.
        /// </param>
        public MediaFrameSplitterOutput(
            IMediaFrameSplitter owner,
            MediaFrameSplitter.IsSplitterBufferOverflown isBufferOverflown,
            IReadOnlyList<TelvonexMediaType> mediaTypes,
            TimeSpan? frameReadTimeout = default)
            : this(owner, isBufferOverflown, InitialFrames, mediaTypes, frameReadTimeout)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MediaFrameSplitterOutput"/> class.
        /// </summary>
        /// <param name="owner">
        ///   The <see cref="MediaFrameSplitter"/> instance from which this is output.
        /// </param>
        /// <param name="initialFrames">
        ///   The initial frames to send downstream.
        /// </param>
        /// <param name="mediaTypes">
        ///   The configured media types of the output.
        /// </param>
        /// <param name="frameReadTimeout">
        ///   The maximum time to wait for a new frame. Reading new frames is a cancellable blocking operation.
        ///   This parameter sets the read timeout of that operation. A default value can be used in combination
        ///   with <see cref="Abort"/> to make the read operation eternal.
        /// </param>
        public MediaFrameSplitterOutput(
            IMediaFrameSplitter owner,
            MediaFrameSplitter.IsSplitterBufferOverflown isBufferOverflown,
            IReadOnlyList<MediaFrame> initialFrames,
            IReadOnlyList<TelvonexMediaType> mediaTypes,
            TimeSpan? frameReadTimeout = default)
        {
            this.owner = owner;
            this.isBufferOverflown = isBufferOverflown;
            this.frameReadTimeout = frameReadTimeout;

            // Only outputs configured with video hold back frames until a video sync point
            // arrives.
            waitUntilSyncPoint = mediaTypes.Any(t => t.MajorFormat == MajorFormat.Video);
            // When the pre-roll frames already contain a video sync point, there is no waiting;
            // live frames are queued from the start.
            hasSeenSyncFrame = initialFrames.Any(f => f.IsSyncPoint && f.MajorFormat == MajorFormat.Video);
            frameQueue = new ConcurrentQueue<MediaFrame>(initialFrames);
            // The semaphore count always matches the queued frames, so each Read takes exactly
            // one. For example, 2 initialization frames plus 8 pre-roll frames give an initial
            // count of 10.
            frameSemaphore = new Semaphore(initialFrames.Count, int.MaxValue);
            cts = new CancellationTokenSource();
        }

        /// <summary>
        /// Pre-roll frames are excluded, so frames queued at attach time never count towards
        /// overflow.
        /// </summary>
        public long FrameSize => frameQueue
            .Where(f => !f.PreRoll)
            .Sum(f => f.Data.Length);

        public int FrameCount => frameQueue.Count(f => !f.PreRoll);

        public void Start()
        {
            log.Debug(nameof(Start));
        }

        /// <inheritdoc />
        public bool TryWrite(MediaFrame frame)
        {
            uint frameCount = (uint)this.FrameCount;
            if (aborted || disconnected)
            {
                return false;
            }

            // The size checked includes the incoming frame, but the count does not. For example, 5
            // queued frames totalling 1000 bytes plus a 200-byte frame are checked as (5, 1200).
            if (isBufferOverflown(frameCount, (ulong)(FrameSize + frame.Data.Length)))
            {
                hasBufferOverflown = true;
                return false;
            }

            // MediaType frames always pass; other frames are silently dropped, while still
            // reporting success, until the first video sync point.
            if (waitUntilSyncPoint &&
                !hasSeenSyncFrame &&
                frame.MajorFormat != MajorFormat.MediaType)
            {
                if (frame.MajorFormat == MajorFormat.Video && frame.IsSyncPoint)
                {
                    hasSeenSyncFrame = true;
                }
                else
                {
                    return true;
                }
            }

            frameQueue.Enqueue(frame);
            // The lock keeps Release from running on a semaphore that Dispose has already
            // disposed; after Dispose the frame is queued but not signalled.
            lock (disposeLock)
            {
                frameSemaphore?.Release();
            }

            return true;
        }

        public MediaFrame Read()
        {
            // An overflow takes precedence over all other states, so the client sees an exception
            // instead of a null end of stream.
            ThrowOnBufferOverflown();

            if (aborted)
            {
                return null;
            }

            // After Disconnect, the remaining frames, including the end-of-stream frame, are still
            // readable; null is returned only once the queue is empty.
            if (disconnected && frameQueue.IsEmpty)
            {
                Log.Debug("Tried to read new frame from disconnected splitter output");
                return null;
            }

            if (WaitForNextMediaFrame())
            {
                frameQueue.TryDequeue(out MediaFrame frame);
                return frame;
            }

            return null;
        }

        public void EndStreaming()
        {
            log.Debug("End streaming");
            Abort();
        }

        public void AbortStreaming()
        {
            log.Debug("Abort streaming");
            Abort();
        }

        public FilterInfo GetFilterInfo()
        {
            return new FilterInfo(
                this.GetType().Name,
                this.GetHashCode(),
                this.owner.GetFilterInfo());
        }

        /// <summary>
        /// Disconnects this output but its stream can still be read by the attached client.
        /// </summary>
        public void Disconnect()
        {
            lock (disposeLock)
            {
                if (aborted)
                {
                    return;
                }

                Log.Debug("Stopping splitter output");
                disconnected = true;
                var mediaEnd = MediaFrame.CreateEndOfStreamFrame(EndOfStreamDescription.EndOfMedia);
                // Queued and signalled like a normal frame, so a blocked reader wakes and receives
                // it after all earlier frames.
                frameQueue.Enqueue(mediaEnd);
                frameSemaphore?.Release();
            }
        }

        public void Abort()
        {
            Log.Debug("Closing splitter output");

            lock (disposeLock)
            {
                aborted = true;
                // Cancelling wakes a reader blocked in WaitForNextMediaFrame; frames still queued
                // are no longer returned after Abort.
                cts?.Cancel();
            }
        }

        public void Dispose()
        {
            Log.Debug("Disposing");
            lock (disposeLock)
            {
                if (!isDisposed)
                {
                    aborted = true;
                    frameSemaphore?.Dispose();
                    frameSemaphore = null;
                    cts?.Dispose();
                    cts = null;
                    isDisposed = true;
                }
            }
        }

        private bool WaitForNextMediaFrame()
        {
            // Reading cts here assumes it is not null; frameSemaphore and cts are set to null
            // together only in Dispose.
            if (frameSemaphore == null || cts.IsCancellationRequested)
            {   // We are closing down
                Log.Debug("Waiting for new frame was cancelled");
                return false;
            }

            int index = WaitHandle.WaitAny(
                new WaitHandle[]
                {
                    frameSemaphore,
                    cts.Token.WaitHandle
                },
                frameReadTimeout ?? TimeSpan.FromMilliseconds(System.Threading.Timeout.Infinite));

            if (index == 0)
            {
                return true;
            }

            // When the splitter aborts an output because its buffer overflowed, the reader gets
            // the overflow exception instead of a plain null.
            if (index == 1 || cts.IsCancellationRequested)
            {
                Log.Debug("Waiting for new frame was cancelled");
                ThrowOnBufferOverflown();
                return false;
            }

            if (index == WaitHandle.WaitTimeout)
            {
                throw new GeneralMediaException($"Waiting for new frame timed out after {frameReadTimeout}");
            }

            return false;
        }

        private void ThrowOnBufferOverflown()
        {
            if (hasBufferOverflown)
            {
                throw new GeneralMediaException("Splitter buffer overflown");
            }
        }
    }
}
