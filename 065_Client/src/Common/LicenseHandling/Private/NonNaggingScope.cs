/*
 * Lets a caller end a waiting period by disposing: the first Dispose completes the supplied task
 * source with true, and later calls do nothing. TrySetResult is used so a source that is already
 * completed does not throw.
 */
using System.Threading.Tasks;

namespace Client.Common.LicenseHandling.Private
{
    internal class NonNaggingScope : INonNaggingScope
    {
        private readonly TaskCompletionSource<bool> tcs;
        private bool isDisposed;

        public NonNaggingScope(TaskCompletionSource<bool> tcs)
        {
            this.tcs = tcs;
        }

        public void Dispose()
        {
            this.Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    this.tcs.TrySetResult(true);
                }

                this.isDisposed = true;
            }
        }
    }
}
