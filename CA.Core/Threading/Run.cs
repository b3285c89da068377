using System;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Threading.CrashOnFaulted;

namespace CA.Core.Threading
{
    public static class Run
    {
        /// <summary>Runs the action on a pool thread after the delay, unless the token is cancelled first.</summary>
        public static void Delayed(TimeSpan delay, CancellationToken ct, Action action)
        {
            Task.Delay(delay, ct).ContinueWith(
                _ => action(),
                ct,
                TaskContinuationOptions.OnlyOnRanToCompletion,
                TaskScheduler.Default).CrashOnFaulted();
        }
    }
}
