using System;
using System.Collections.Generic;
using System.Threading;
using Telvonex.Core.Logging;
using Telvonex.MediaStreaming;
using Telvonex.MediaStreaming.MediaExceptions;

using JetBrains.Annotations;

namespace AcsCore.MediaStreaming
{
    /// <summary>
    /// Buffer component for media streaming pipeline.
    /// </summary>
    /// <remarks>
    /// Insert this component in the pipeline to ensure that the component (or components) below in the chain has only
    /// one thread blocking for each call and that the thread does not belong to the thread pool used by the <see cref="Connection"/>.
    /// This is required because the <see cref="Telvonex.MediaStreaming.Client.MediaPipeline{TCloudServiceConnection,TTelvonexConnection}"/> uses
    /// all the threads of the <see cref="Connection"/> for output data to clients.
    /// </remarks>
    public class AsynchronousFrameBuffer : IWriteFilter<MediaFrame>
    {
        /// <summary>
        /// Used when no timeout is passed: a write may wait this long for room in a full buffer
        /// before failing.
        /// </summary>
        private static readonly TimeSpan FrameBufferTimeoutDefault = TimeSpan.FromSeconds(60);

        private readonly int maxNumberFrames;
        private readonly bool doFlushOnStop;
        private readonly bool useSingleThreadingPolicy;
        private readonly TimeSpan frameBufferTimeout;

        [CanBeNull]
        private AsynchronousFrameBufferDispatcher currentDispatcher;

        private readonly object syncRoot = new object();

        private IWriteFilter<MediaFrame> output;

        private readonly ILog log = Log.Create();


        /// <summary>
        /// Initializes a new instance of the <see cref="AsynchronousFrameBuffer"/> class with provided settings.
        /// </summary>
        /// <param name="maxNumberFrames">Maximum number of frames to store in the buffer.
        /// In the scenario that the buffer is full and a new frame arrives, then the oldest frame will be dropped to make room for the new frame.</param>
        /// <param name="frameBufferTimeout">Time to wait for when adding a new frame to the buffer.
        /// If the output blocks for longer than the specified timeout while the buffer is full, the <see cref="Write"/> throws <see cref="GeneralMediaException"/>.</param>
        /// <param name="doFlushOnStop">If true, upon call to method Stop, all buffered frames will be forwards before stopping.
        /// This means, that the current thread (thread that called Stop) is blocked until all frames in the buffer are written to output.</param>
        /// <param name="useSingleThreadingPolicy">Flag to indicate if the filter should pass frames on the same thread that
        /// calls Write (recursive use of thread). If false, all forwarding is done on the dispatchers thread.</param>
        public AsynchronousFrameBuffer(
            int maxNumberFrames,
            TimeSpan? frameBufferTimeout = null,
            bool doFlushOnStop = false,
            bool useSingleThreadingPolicy = true)
        {
            // A buffer with no room could never accept a frame.
            if (maxNumberFrames <= 0)
            {
                throw new ArgumentOutOfRangeException(nameof(maxNumberFrames), maxNumberFrames, "Value must be greater than 0.");
            }

            log.Debug("Using max number of frames: {0}", maxNumberFrames);

            this.maxNumberFrames = maxNumberFrames;
            this.frameBufferTimeout = frameBufferTimeout ?? FrameBufferTimeoutDefault;
            this.doFlushOnStop = doFlushOnStop;
            this.useSingleThreadingPolicy = useSingleThreadingPolicy;
        }

        public IWriteFilter<MediaFrame> Output
        {
            get
            {
                return output;
            }

            set
            {
                if (output != null)
                {
                    throw new InvalidOperationException("Output filter already set.");
                }

                output = value;
            }
        }

        public void Start()
        {
            log.Debug(nameof(Start));

            lock (syncRoot)
            {
                if (currentDispatcher == null)
                {
                    // The dispatcher gets the output as it is now; setting Output after Start has
                    // no effect on a running dispatcher.
                    currentDispatcher = AsynchronousFrameBufferDispatcher.Start(log, maxNumberFrames, output, doFlushOnStop, useSingleThreadingPolicy);
                    return;
                }

                throw new InvalidOperationException("The filter is already started.");
            }
        }

        public void Stop()
        {
            log.Debug(nameof(Stop));

            // The dispatcher is read under the lock but stopped outside it, so a flush that waits
            // on output does not block Write or Start.
            AsynchronousFrameBufferDispatcher usedDispatcher;
            lock (syncRoot)
            {
                usedDispatcher = currentDispatcher;

                if (usedDispatcher == null)
                {
                    return;
                }
            }

            try
            {
                // Stop blocks until the dispatcher finishes, including the flush when
                // doFlushOnStop is set. Errors while stopping are ignored.
                usedDispatcher.StopAsync().GetAwaiter().GetResult();
            }
            catch
            {
                // Empty.
            }

            lock (syncRoot)
            {
                // The dispatcher is cleared and disposed only if no other Start replaced it while
                // it was stopping. This keeps a newer dispatcher from being dropped.
                if (currentDispatcher == usedDispatcher)
                {
                    currentDispatcher = null;

                    usedDispatcher.Dispose();
                }
            }
        }

        public void Write(MediaFrame mediaItem)
        {
            log.Trace("EnqueueFrameOrWait {0}", mediaItem);

            AsynchronousFrameBufferDispatcher usedDispatcher;
            lock (syncRoot)
            {
                // The dispatcher is captured under the lock and used outside it, so a slow enqueue
                // never holds syncRoot.
                usedDispatcher = currentDispatcher;

                if (usedDispatcher == null)
                {
                    throw new GeneralMediaException("Filter is not started", new InvalidOperationException());
                }
            }

            try
            {
                var enqueueTask = usedDispatcher.EnqueueFrameOrWaitAsync(mediaItem, CancellationToken.None);
                try
                {
                    // Wait throws AggregateException when the task faults; GetResult rethrows the
                    // original exception so the catch blocks below can sort it by type.
                    if (!enqueueTask.Wait(this.frameBufferTimeout))
                    {
                        throw new TimeoutException("Timeout enqueuing MediaFrame");
                    }
                }
                catch (AggregateException)
                {
                    enqueueTask.GetAwaiter().GetResult();
                }
            }
            catch (TimeoutException exception)
            {
                // A timeout means the output stalled while the buffer was full. It is turned into
                // a media exception so the pipeline treats it like any other stream failure.
                throw new GeneralMediaException("Timed out waiting to enqueue frame in AsynchronousFrameBuffer.", exception);
            }
            catch (MediaException exception)
            {
                throw new GeneralMediaException("Exception occurred in output thread.", exception);
            }
            catch (OperationCanceledException)
            {
                // Empty
            }
        }

        public FilterInfo GetFilterInfo()
        {
            var moreFilterProperties = new Dictionary<string, string>
            {
                { nameof(this.maxNumberFrames), $"{maxNumberFrames}" },
                { nameof(this.frameBufferTimeout), $"{frameBufferTimeout}" },
                { nameof(this.doFlushOnStop), $"{doFlushOnStop}" }
            };

            return new FilterInfo(nameof(AsynchronousFrameBuffer), GetHashCode(), moreFilterProperties, Output.GetFilterInfo());
        }
    }
}
