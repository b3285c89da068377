/*
 * Moves media frames from a producer to an output write filter through a bounded, strictly ordered
 * ActionBlock that runs one write at a time, either on the thread pool or on a dedicated
 * SingleThreadTaskScheduler thread. Start builds the instance, starts the output and wires the
 * block; EnqueueFrameOrWaitAsync feeds it and waits while the buffer is full; StopAsync completes
 * the block, then either drains or cancels the buffered frames, and always stops the output. A
 * background completion task disposes the scheduler once the block finishes, if that scheduler is
 * disposable. Calls must go Start, enqueues, StopAsync, then Dispose, because Dispose releases the
 * token source that StopAsync cancels.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Threading.Tasks.Dataflow;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.MediaStreaming;
using JetBrains.Annotations;

namespace AcsCore.MediaStreaming
{
    /// <summary>
    /// Handles writing samples to an output filter the output filter running on a separate thread.
    ///
    /// Uses an <see cref="ActionBlock{TInput}"/>.
    /// </summary>
    internal class AsynchronousFrameBufferDispatcher : IDisposable
    {
        /// <summary>
        /// Scheduler the block runs on, kept so DisposeSchedulerOnCompletionAsync can dispose it
        /// when it implements IAsyncDisposable.
        /// </summary>
        private readonly TaskScheduler taskScheduler;
        private readonly ILog log;
        private readonly bool doFlushOnStop;
        private readonly IWriteFilter<MediaFrame> output;
        private readonly ActionBlock<MediaFrame> actionBlock;
        /// <summary>
        /// Task from DisposeSchedulerOnCompletionAsync; it ends when the block ends and carries the
        /// block's fault or cancellation, which StopAsync observes.
        /// </summary>
        private readonly Task completion;

        // action with hidden scheduler avoids Write without await warning from static review
        private readonly Action<object> actionWithHiddenScheduler;
        /// <summary>
        /// Cancelled only by StopAsync when doFlushOnStop is false; its token is the block's
        /// CancellationToken, so cancelling drops every frame still buffered.
        /// </summary>
        private readonly CancellationTokenSource stopCts = new CancellationTokenSource();

        private AsynchronousFrameBufferDispatcher(ILog log, int maxNumberFrames, IWriteFilter<MediaFrame> output, bool doFlushOnStop, bool useSingleThreadingPolicy)
        {
            Parameter.RequiresNotNull(output);

            this.log = log;
            this.output = output;
            this.doFlushOnStop = doFlushOnStop;

            log.Info("Starting output");
            // The output is started before the block exists, so it is ready before any frame can
            // reach it; StopAsync is the only place it is stopped.
            output.Start();

            actionWithHiddenScheduler = mediaFrame =>
            {
                // ReSharper disable once MethodHasAsyncOverload
                output.Write((MediaFrame)mediaFrame);
            };

            Action<MediaFrame> actionDelegate = CreateActionDelegate(useSingleThreadingPolicy);

            ExecutionDataflowBlockOptions dataflowBlockOptions = CreateActionBlockOptions(maxNumberFrames, useSingleThreadingPolicy, stopCts.Token);
            taskScheduler = dataflowBlockOptions.TaskScheduler;

            // The block starts consuming at once; BoundedCapacity counts queued frames plus the
            // one being written, so at most maxNumberFrames are held.
            actionBlock = new ActionBlock<MediaFrame>(actionDelegate, dataflowBlockOptions);

            // not awaited on purpose, launches continuation in Task returned by method
            completion = DisposeSchedulerOnCompletionAsync(actionBlock);
        }

        /// <summary>
        /// Starts a new <see cref="AsynchronousFrameBufferDispatcher" />.
        /// </summary>
        /// <param name="maxNumberFrames">Maximum number of <see cref="MediaFrame" />s that can be buffered to given output filter. </param>
        /// <param name="output">The filter to write samples to.</param>
        /// <param name="doFlushOnStop">True to process buffered media frames when stopping, if not buffered frames are dropped when stopping.</param>
        /// <param name="useSingleThreadingPolicy">True to perform all write operations on a <see cref="SingleThreadTaskScheduler"/> (with owned thread).</param>
        /// <returns>Returns <see cref="AsynchronousFrameBufferDispatcher" /> started.</returns>
        public static AsynchronousFrameBufferDispatcher Start(ILog log, int maxNumberFrames, IWriteFilter<MediaFrame> output, bool doFlushOnStop, bool useSingleThreadingPolicy)
        {
            return new AsynchronousFrameBufferDispatcher(log, maxNumberFrames, output, doFlushOnStop, useSingleThreadingPolicy);
        }

        /// <summary>
        /// Stop dispatcher and wait for pending buffer to be written, or drop pending buffer.
        /// </summary>
        public async Task StopAsync()
        {
            try
            {
                // after calling complete, no more frames can be buffered
                actionBlock.Complete();

                // Without flushing, cancelling the block's token makes it discard what is still
                // queued and end Canceled instead of writing the rest.
                if (!doFlushOnStop)
                {
                    await stopCts.CancelAsync();
                }

                // wait for completion to allow frames in buffer to be output
                try
                {
                    // A write exception that faulted the block surfaces here, after the scheduler
                    // has been disposed, and still passes through the finally below.
                    await completion;
                }
                catch (OperationCanceledException) when (!doFlushOnStop)
                {
                    // buffered frames are dropped when not flushing on stop
                }
            }
            finally
            {
                log.Info("Stopping output");
                // Runs whether the drain succeeded, was cancelled or failed, so every StopAsync
                // call stops the output.
                output.Stop();
            }
        }

        /// <summary>
        /// Enqueue new media frame for processing, waits for output consumer to free up space if the internal buffer is full.
        /// </summary>
        public async Task EnqueueFrameOrWaitAsync(MediaFrame mediaItem, CancellationToken ct = new CancellationToken())
        {
            Parameter.RequiresNotNull(mediaItem);

            // Fails fast with the stored write exception if the block has already faulted, instead
            // of queueing a frame that can never be written.
            ThrowIfOutputException();

            // SendAsync waits while the bounded buffer is full and honours ct; it yields false
            // once the block no longer accepts frames. If the block faulted, the check below
            // throws; if it was completed by StopAsync or cancelled, the frame is dropped without
            // an error.
            if (!await actionBlock.SendAsync(mediaItem, ct))
            {
                // only the completion task throws, see if we got any exceptions
                ThrowIfOutputException();
            }
        }

        /// <inheritdoc />
        public void Dispose()
        {
            // Only releases the token source; it neither completes the block nor stops the output,
            // so StopAsync must run first.
            stopCts.Dispose();
        }

        private void ThrowIfOutputException()
        {
            if (actionBlock.Completion.IsFaulted)
            {
                // GetResult on a faulted task rethrows its first inner exception directly rather
                // than wrapped in an AggregateException.
                actionBlock.Completion.GetAwaiter().GetResult();
            }
        }

        private Action<MediaFrame> CreateActionDelegate(bool useSingleThreadingPolicy)
        {
            if (useSingleThreadingPolicy)
            {
                return (mediaFrame) =>
                {
                    // HideScheduler stops the dedicated scheduler from being TaskScheduler.Current
                    // inside Write, so work Write creates is not queued onto the one thread that
                    // this delegate blocks below.
                    var task = new Task(actionWithHiddenScheduler, mediaFrame, TaskCreationOptions.HideScheduler);

                    // execute task synchronously on SingleThreadTaskScheduler (via ExecutionDataFlowBlockOptions), the current thread is free to start
                    // any awaits invoked in action block will start on scheduler thread
                    task.RunSynchronously();

                    // if task.RunSynchronously hit an await, wait it out here.
                    task.GetAwaiter().GetResult();
                };
            }

            // Thread-pool mode: the block calls Write directly, and an exception from it faults
            // the block.
            return output.Write;
        }

        private static ExecutionDataflowBlockOptions CreateActionBlockOptions(int maxNumberFrames, bool useSingleThreadingPolicy, CancellationToken ct)
        {
            var taskScheduler = useSingleThreadingPolicy
                ? new SingleThreadTaskScheduler("{0}_AsynchronousFrameBufferOutput", ThreadPriority.Normal)
                : TaskScheduler.Default;

            // -1 lets one task drain the queue on the dedicated thread; 10 makes a thread-pool
            // task give its thread back after ten frames and reschedule, so a busy stream does not
            // hold one pool thread indefinitely.
            var maxMessagesPerTask = useSingleThreadingPolicy ? -1 : 10;

            var dataflowBlockOptions = new ExecutionDataflowBlockOptions
            {
                MaxDegreeOfParallelism = 1,
            };

            // Together with MaxDegreeOfParallelism 1, frames reach the output one at a time in the
            // order they were sent.
            dataflowBlockOptions.EnsureOrdered = true;
            // Must be positive or -1 for unbounded; a bounded value is what makes SendAsync wait
            // when the buffer is full.
            dataflowBlockOptions.BoundedCapacity = maxNumberFrames;
            dataflowBlockOptions.MaxMessagesPerTask = maxMessagesPerTask;
            dataflowBlockOptions.TaskScheduler = taskScheduler;
            dataflowBlockOptions.CancellationToken = ct;

            return dataflowBlockOptions;
        }

        private async Task DisposeSchedulerOnCompletionAsync([NotNull]IDataflowBlock dataflowBlock)
        {
            try
            {
                await dataflowBlock.Completion;
            }
            finally
            {
                // The block may end normally, faulted or cancelled; the finally disposes the
                // scheduler in every case and then lets the original outcome flow to the
                // completion task.
                if (taskScheduler is IAsyncDisposable disposableTaskScheduler)
                {
                    await disposableTaskScheduler.DisposeAsync();
                }
            }
        }
    }
}
