/*
 * Merges bursts of AddRequest calls into one BatchFunc call: the first request after an idle
 * period starts a background run that waits Delay, resets the counter and calls BatchFunc, so the
 * requests made during that wait share one call.
 */
using System;
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;

namespace Client.Common
{
    public class BatchHelper
    {
        public Func<Task> BatchFunc { get; set; }

        public TimeSpan Delay { get; set; } = TimeSpan.FromMilliseconds(300);

        private readonly object batchLock = new object();
        private int requests;

        public void AddRequest()
        {
            lock (batchLock)
            {
                requests++;

                if (requests == 1)
#pragma warning disable 4014
                    LongRunningTask.Run(ExecuteBatchAsync).CrashOnFaulted();
#pragma warning restore 4014
            }
        }

        private async Task ExecuteBatchAsync()
        {
            await Task.Delay(Delay);

            try
            {
                lock (batchLock)
                {
                    // The counter is reset before BatchFunc runs, so a request that arrives while
                    // BatchFunc runs starts a new delayed run.
                    requests = 0;
                }

                await BatchFunc();
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Warn(e);
            }
        }
    }
}
