using System;
using System.Threading;
using System.Threading.Tasks;

namespace CA.Core.Threading
{
    public class SequenceTaskThrottler : ISequenceTaskThrottler
    {
        private readonly SemaphoreSlim turn = new SemaphoreSlim(1, 1);

        public async Task RunAsync(Func<Task> taskFunction, CancellationToken ct = default)
        {
            await turn.WaitAsync(ct).ConfigureAwait(false);
            try
            {
                ct.ThrowIfCancellationRequested();
                await taskFunction().ConfigureAwait(false);
            }
            finally
            {
                turn.Release();
            }
        }
    }
}
