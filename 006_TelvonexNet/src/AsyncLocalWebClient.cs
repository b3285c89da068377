/*
 * Turns the event-based string download of a LocalWebClient, bound to the given local endpoint,
 * into an awaitable task. The completion handler settles a TaskCompletionSource with either the
 * error or the downloaded string, and the handler is detached once the awaited task finishes.
 */
using System;
using System.Net;
using System.Threading.Tasks;

namespace Telvonex.Net
{
    internal class AsyncLocalWebClient : IAsyncLocalWebClient
    {
        public async Task<string> DownloadStringTaskAsync(Uri address, IPEndPoint localEndpoint)
        {
            var webClient = new LocalWebClient(localEndpoint);
            
            // TrySet calls are used so that a second signal after the task has already settled is
            // ignored instead of throwing.
            var tcs = new TaskCompletionSource<string>();
            DownloadStringCompletedEventHandler completedHandler = 
                (s, e) =>
                {
                    try
                    {
                        if (e.Error != null)
                        {
                            tcs.TrySetException(e.Error);
                        }
                        else
                        {
                            // Reading e.Result can itself throw, for example when the download was
                            // cancelled; the catch below turns that into a faulted task.
                            tcs.TrySetResult(e.Result);
                        }
                    }
                    catch (Exception exception)
                    {
                        tcs.TrySetException(exception);
                    }
                };

            webClient.DownloadStringCompleted += completedHandler;
            webClient.DownloadStringAsync(address);

            try
            {
                return await tcs.Task;
            }
            finally
            {
                // Runs whether the task completed or faulted, so the handler is always detached
                // after the await.
                webClient.DownloadStringCompleted -= completedHandler;
            }
        }
    }
}
