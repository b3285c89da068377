/*
 * Fans one stream of media frames out to any number of per-client outputs. Write runs under
 * syncObject. MediaType and TimeSync frames are kept as initialization frames, at most one per
 * major format. Other frames must follow a MediaType frame and, for video, start at a sync point,
 * and they are added to the pre-roll buffer. Every frame is then offered to each output, and an
 * output that refuses it is aborted and removed. GetSplitterOutput seeds a new output with the
 * initialization frames, optionally the pre-roll frames, and the media types described so far.
 * Start must come before Write; Stop disconnects the outputs and Dispose aborts them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.MediaStreaming;
using Telvonex.MediaStreaming.MediaExceptions;


namespace AcsCore.MediaStreaming
{
    /// <summary>
    /// A media frame splitter with these features:
    ///  - Data sent to this filter is passed on to each output.
    ///  - The first media frame has to be a sync point.
    ///  - It is initialized with all the initialization frames i. e. the media frames with media frame minor "Initialization".
    ///  - It buffers the last media frames depending on what the preroll buffer wants.
    ///  - There is functionality for "catch up" to the preroll buffered frames.
    /// </summary>
    public class MediaFrameSplitter : IMediaFrameSplitter
    {
        private readonly ILog log = Log.Create();

        /// <summary>
        /// This list is changed only under syncObject: it is added to by GetSplitterOutput and
        /// pruned by BroadcastFrame.
        /// </summary>
        private readonly List<MediaFrameSplitterOutput> outputs = new List<MediaFrameSplitterOutput>();
        private readonly object syncObject = new object();
        /// <summary>
        /// This list is never cleared, so it survives Stop and Start, and a repeated format is
        /// rejected even after a restart.
        /// </summary>
        private readonly List<MediaFrame> initializationFrames = new List<MediaFrame>();
        private readonly ITelvonexMediaTypeService telvonexMediaTypeService;
        private readonly IPreRollBuffer preRollBuffer;

        /// <summary>
        /// Start resets this flag, so after a restart the first video frame must again be a sync
        /// point.
        /// </summary>
        private bool isVideoReceived;
        private bool started;
        private bool disposed;

        /// <summary>
        ///  Callback signature to determine when buffer is overflown.
        /// </summary>
        /// <param name="numberOfFrames">
        ///  Current number of buffered frames.
        /// </param>
        /// <param name="dataSize">
        ///  Current size of the buffered data.
        /// </param>
        /// <returns>
        ///  Returns <c>true</c> if the buffer is overflown and <c>false</c> otherwise.
        /// </returns>
        public delegate bool IsSplitterBufferOverflown(uint numberOfFrames, ulong dataSize);

        public MediaFrameSplitter(ITelvonexMediaTypeService telvonexMediaTypeService, IPreRollBuffer preRollBuffer)
        {
            this.telvonexMediaTypeService = telvonexMediaTypeService;
            this.preRollBuffer = preRollBuffer;
            log.Debug($"Creating instance");
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <inheritdoc />
        public void Start()
        {
            log.Debug("Start splitter");
            isVideoReceived = false;
            started = true;
        }

        /// <inheritdoc />
        public void Stop()
        {
            log.Debug("Stop splitter");
            // The flag is cleared before the disconnect, so any later Write fails the started
            // assertion. Disconnected outputs stay in the list, and because TryWrite then returns
            // false, the next broadcast after a restart removes them.
            started = false;
            lock (syncObject)
            {
                foreach (MediaFrameSplitterOutput output in outputs)
                {
                    output.Disconnect();
                }
            }
        }

        /// <inheritdoc />
        public void Write(MediaFrame mediaItem)
        {
            Asserter.Requires(started);
            log.Trace("Write {0}", mediaItem);

            lock (syncObject)
            {
                // Initialization frames skip the sync-point and MediaType checks. For example, a
                // TimeSync frame is accepted first, but a Video frame arriving before any
                // MediaType frame throws.
                if (IsInitializationFrame(mediaItem))
                {
                    AddInitializationFrame(mediaItem);
                }
                else
                {
                    EnsureFirstVideoFrameIsSyncPoint(mediaItem);
                    EnsureInitializationFrameExists();
                    // The pre-roll buffer holds only non-initialization frames, because new
                    // outputs receive the initialization frames separately and ahead of them.
                    preRollBuffer.AddFrame(mediaItem);
                }

                // The frame is buffered and broadcast inside the same lock that GetSplitterOutput
                // takes. A new output is therefore either attached before this frame and gets it
                // here, or attached after it and can get it from the pre-roll frames.
                BroadcastFrame(mediaItem);
            }
        }

        /// <inheritdoc />
        public IMediaFrameSplitterOutput GetSplitterOutput(
            bool doIncludePreRollFrames,
            TimeSpan? availableFrameTimeout,
            IsSplitterBufferOverflown isBufferOverflown)
        {
            log.Debug($"Attach output, include pre-roll frames: {doIncludePreRollFrames}");

            lock (syncObject)
            {
                // This is an empty list until a MediaType frame has arrived, and the new output
                // then does not wait for a video sync point.
                var audioTypes = GetMediaTypes();
                // The order is the initialization frames first, then the pre-roll frames when
                // requested.
                var initialFrames = GetInitialFrames(doIncludePreRollFrames);
                var newOutput = new MediaFrameSplitterOutput(this, isBufferOverflown, initialFrames, audioTypes, availableFrameTimeout);
                outputs.Add(newOutput);
                return newOutput;
            }
        }

        public FilterInfo GetFilterInfo()
        {
            return new FilterInfo(nameof(MediaFrameSplitter), this.GetHashCode());
        }

        /// <summary>
        /// Disposes the MediaFrameSplitter
        /// </summary>
        /// <param name="disposing">Managed or unmanaged resources.</param>
        protected virtual void Dispose(bool disposing)
        {
            // Repeated calls do nothing. Outputs are aborted but stay in the list.
            if (disposed)
            {
                return;
            }

            if (disposing)
            {
                log.Debug("Disposing");

                lock (syncObject)
                {
                    foreach (var output in outputs)
                    {
                        output.Abort();
                    }
                }
            }

            disposed = true;
        }

        /// <summary>
        /// Merges the media type lists described by each MediaType initialization frame into one
        /// list.
        /// </summary>
        private List<Telvonex.MediaStreaming.TelvonexMediaType> GetMediaTypes() =>
            initializationFrames
                .Where(frame => frame.MajorFormat == MajorFormat.MediaType)
                .Select(frame => telvonexMediaTypeService.GetMediaTypes(frame))
                .Flatten()
                .ToList();

        private List<MediaFrame> GetInitialFrames(bool doIncludePreRollFrames)
        {
            var initialFrames = new List<MediaFrame>(initializationFrames);
            if (doIncludePreRollFrames)
            {
                initialFrames.AddRange(preRollBuffer.GetPreRollFrames());
            }
            return initialFrames;
        }

        private void EnsureInitializationFrameExists()
        {
            if (!initializationFrames.Exists(frame => frame.MajorFormat == MajorFormat.MediaType))
            {
                throw new GeneralMediaException("No MediaType frame received.");
            }
        }

        private void AddInitializationFrame(MediaFrame mediaItem)
        {
            // Only one frame per major format is kept. For example, a second MediaType frame
            // throws instead of replacing the first.
            if (initializationFrames.Exists(frame => frame.MajorFormat == mediaItem.MajorFormat))
            {
                throw new GeneralMediaException(
                    "The major format, " +
                    mediaItem.MajorFormat.GetDescription() +
                    ", of this frame is already added.");
            }

            initializationFrames.Add(mediaItem);
        }

        private void BroadcastFrame(MediaFrame mediaItem)
        {
            var numberOfOutputsWithOverflownBuffers = 0;
            // The loop walks backwards so that RemoveAt does not skip anything. With outputs [A,
            // B, C] and B failing at i = 1, removing it shifts only C, which was already visited
            // at i = 2.
            for (var i = outputs.Count - 1; i >= 0; i--)
            {
                var result = outputs[i].TryWrite(mediaItem);
                if (!result)
                {
                    outputs[i].Abort();
                    outputs.RemoveAt(i);
                    numberOfOutputsWithOverflownBuffers++;
                }
            }

            if (numberOfOutputsWithOverflownBuffers > 0)
            {
                log.Warn(
                    $"Removed {numberOfOutputsWithOverflownBuffers} splitter output(s) " +
                    $"due to buffer overflow. {outputs.Count} outputs left.");
            }
        }

        private void EnsureFirstVideoFrameIsSyncPoint(MediaFrame mediaFrame)
        {
            // Only the first video frame is checked; audio and other frames pass, and after a sync
            // video frame the check is skipped until the next Start.
            if (mediaFrame.MajorFormat != MajorFormat.Video || isVideoReceived)
            {
                return;
            }

            if (mediaFrame.IsSyncPoint)
            {
                isVideoReceived = true;
            }
            else
            {
                throw new GeneralMediaException($"First video frame must be a sync point: {mediaFrame}");
            }
        }

        /// <summary>
        /// TimeSync frames count as initialization frames alongside MediaType, so each new output
        /// receives them too.
        /// </summary>
        private static bool IsInitializationFrame(MediaFrame mediaFrame) =>
            mediaFrame.MajorFormat == MajorFormat.MediaType ||
            mediaFrame.MajorFormat == MajorFormat.TimeSync;
    }
}
