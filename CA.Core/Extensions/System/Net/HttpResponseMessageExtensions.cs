using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace CA.Core.Extensions.System.Net
{
    public static class HttpResponseMessageExtensions
    {
        /// <summary>
        /// The response body as text for logging; when it cannot be read, the reason instead.
        /// Never throws, except when <paramref name="ct"/> is cancelled.
        /// </summary>
        public static async Task<string> SafeReadResponseAsync(this HttpResponseMessage response, CancellationToken ct)
        {
            try
            {
                ct.ThrowIfCancellationRequested();
                return response.Content == null ? string.Empty : await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            }
            catch (Exception ex) when (!(ex is OperationCanceledException))
            {
                return $"<unreadable response body: {ex.Message}>";
            }
        }
    }
}
