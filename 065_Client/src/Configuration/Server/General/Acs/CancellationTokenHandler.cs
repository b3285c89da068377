/*
 * Static helpers that manage a CancellationTokenSource held in a caller's field. The field is
 * passed by ref so each helper can replace it or set it to null. Callers renew the source before
 * each background request and dispose it on unload.
 */
namespace Client.Configuration.Server.General.Acs
{
    using System.Threading;
    internal class CancellationTokenHandler
    {
        /// <summary>
        /// Cancels, disposes and clears the field. A null field is left alone, so repeated calls do
        /// nothing.
        /// </summary>
        internal static void CancelRequest(ref CancellationTokenSource cancellationTokenSource)
        {
            if (cancellationTokenSource != null)
            {
                cancellationTokenSource.Cancel();
                cancellationTokenSource.Dispose();
                cancellationTokenSource = null;
            }
        }

        internal static void RenewCancellationTokenSource(ref CancellationTokenSource cancellationTokenSource)
        {
            // Cancelling first leaves at most one live token per field, so starting a new request
            // stops the previous one.
            CancelRequest(ref cancellationTokenSource);
            cancellationTokenSource = new CancellationTokenSource();
        }

        /// <summary>
        /// Disposes without cancelling, so work already running keeps an uncancelled token.
        /// </summary>
        internal static void DisposeCancellationTokenSource(ref CancellationTokenSource cancellationTokenSource)
        {
            if (cancellationTokenSource != null)
            {
                cancellationTokenSource.Dispose();
                cancellationTokenSource = null;
            }
        }
    }
}
