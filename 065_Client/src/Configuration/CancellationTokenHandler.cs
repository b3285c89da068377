namespace Client.Configuration
{
    using System.Threading;

    /// <summary>Functions for handling CancellationTokens.</summary>
    internal class CancellationTokenHandler
    {
        /// <summary>
        /// Internal method used to Cancel and Dispose of a CancellationTokenSource.
        /// </summary>
        /// <param name="cancellationTokenSource"> The <see cref="CancellationTokenSource"/> to cancel and dispose.</param>
        internal static void CancelRequest(ref CancellationTokenSource cancellationTokenSource)
        {
            if (cancellationTokenSource != null)
            {
                // Cancel runs before Dispose so holders of the token observe cancellation.
                // Cancelling after Dispose would throw.
                cancellationTokenSource.Cancel();
                cancellationTokenSource.Dispose();
                // Nulling the caller's variable through ref makes a repeated call a no-op.
                cancellationTokenSource = null;
            }
        }

        /// <summary>
        /// Internal method used to renew a CancellationTokenSource.
        /// </summary>
        /// <param name="cancellationTokenSource"> The <see cref="CancellationTokenSource"/> to renew.</param>
        internal static void RenewCancellationTokenSource(ref CancellationTokenSource cancellationTokenSource)
        {
            CancelRequest(ref cancellationTokenSource);
            // The old source is cancelled and disposed before it is replaced. A null argument
            // simply gets a new source.
            cancellationTokenSource = new CancellationTokenSource();
        }

        /// <summary>
        /// Internal method used to Dispose of a CancellationTokenSource.
        /// </summary>
        /// <param name="cancellationTokenSource"> The <see cref="CancellationTokenSource"/> to dispose.</param>
        internal static void DisposeCancellationTokenSource(ref CancellationTokenSource cancellationTokenSource)
        {
            // Disposes without cancelling, so callbacks registered on the token are not invoked.
            if (cancellationTokenSource != null)
            {
                cancellationTokenSource.Dispose();
                cancellationTokenSource = null;
            }
        }
    }
}
