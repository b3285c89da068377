/*
 * Static helpers that operate on a CancellationTokenSource passed by reference, so the caller's
 * field is changed in place. CancelRequest cancels, disposes and nulls the source.
 * RenewCancellationTokenSource does the same and then assigns a fresh source. Every helper returns
 * at once on null.
 */
using System.Threading;

namespace Client.Configuration.Server.General
{
    internal class CancellationTokenHandler
    {
        internal static void CancelRequest(ref CancellationTokenSource cancellationTokenSource)
        {
            if (cancellationTokenSource == null)
            {
                return;
            }

            cancellationTokenSource.Cancel();
            cancellationTokenSource.Dispose();
            cancellationTokenSource = null;
        }

        internal static void RenewCancellationTokenSource(ref CancellationTokenSource cancellationTokenSource)
        {
            CancelRequest(ref cancellationTokenSource);

            cancellationTokenSource = new CancellationTokenSource();
        }

        /// <summary>
        /// Disposes without cancelling, so work that already holds the token is not signalled.
        /// </summary>
        internal static void DisposeCancellationTokenSource(ref CancellationTokenSource cancellationTokenSource)
        {
            if (cancellationTokenSource == null)
            {
                return;
            }

            cancellationTokenSource.Dispose();
            cancellationTokenSource = null;
        }
    }
}
