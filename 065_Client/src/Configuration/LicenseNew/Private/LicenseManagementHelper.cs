/*
 * Replaces or clears a cancellation source field under the caller's lock, cancelling and disposing
 * the old source first.
 */
using System.Threading;

namespace Client.Configuration.LicenseNew.Private
{
	public static class LicenseManagementHelper
	{
		public static CancellationToken ResetCtsToken(ref CancellationTokenSource cts, object lockObject)
		{
			lock (lockObject)
			{
				cts?.Cancel();
				cts?.Dispose();
				cts = new CancellationTokenSource();
				return cts.Token;
			}
		}

		public static void CancelAndDisposeCts(ref CancellationTokenSource cts, object lockObject)
		{
			lock (lockObject)
			{
				cts?.Cancel();
				cts?.Dispose();
				cts = null;
			}
		}
	}
}
