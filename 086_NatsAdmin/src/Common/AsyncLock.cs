/*
 * Provides mutual exclusion for both blocking and async code, backed by a single-slot semaphore.
 * Lock or LockAsync takes the slot and returns a disposable whose Dispose releases it, so callers
 * wrap the critical section in a using block.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace NatsAdmin.Common;

internal sealed class AsyncLock
{
    private readonly SemaphoreSlim lockSemaphore = new(1, 1);
    /// <summary>
    /// Built once and shared by every holder, so uncontended acquisitions allocate nothing; each
    /// acquisition must be disposed exactly once.
    /// </summary>
    private readonly Task<IDisposable> lockUnlockerTask;

    public AsyncLock()
    {
        lockUnlockerTask = Task.FromResult((IDisposable)new UnlockOnDispose(this));
    }

    public IDisposable Lock(CancellationToken ct = default)
    {
        lockSemaphore.Wait(ct);
        return lockUnlockerTask.Result;
    }

    public Task<IDisposable> LockAsync(CancellationToken ct)
    {
        var awaitLockTask = lockSemaphore.WaitAsync(ct);

        // A wait that finished synchronously returns the cached task; otherwise a continuation
        // yields the releaser once granted, and ends canceled if the wait is canceled or faults.
        return awaitLockTask.Status switch
        {
            TaskStatus.RanToCompletion => lockUnlockerTask,
            TaskStatus.Canceled => Task.FromCanceled<IDisposable>(ct),
            _ => awaitLockTask.ContinueWith(static (_, state) => (IDisposable)state!,
                lockUnlockerTask.Result, CancellationToken.None,
                TaskContinuationOptions.NotOnFaulted | TaskContinuationOptions.NotOnCanceled | TaskContinuationOptions.ExecuteSynchronously,
                TaskScheduler.Default)
        };
    }

    private sealed class UnlockOnDispose : IDisposable
    {
        private readonly AsyncLock owner;

        public UnlockOnDispose(AsyncLock owner)
        {
            this.owner = owner;
        }

        public void Dispose()
        {
            owner.lockSemaphore.Release();
        }
    }
}
