using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using JetBrains.Annotations;

namespace Telvonex.Net.Ping.Private
{
    public class PingService : IPingService
    {
        public async Task<bool> SendHttpPingAsync([NotNull] string address, int port, int timeout)
        {
            try
            {
                var url = new UriBuilder(Uri.UriSchemeHttp, address, port).Uri;
                // A new HttpClient per call applies this call's timeout; the response is disposed
                // at once, since only its arrival matters.
                using (var httpClient = new HttpClient {Timeout = TimeSpan.FromMilliseconds(timeout)})
                using (var message = new HttpRequestMessage(HttpMethod.Head, url))
                using (await httpClient.SendAsync(message, HttpCompletionOption.ResponseContentRead).ConfigureAwait(false))
                {
                    return true;
                }
            }
            catch (HttpRequestException httpException) when (!(httpException.InnerException is WebException))
            {
                // An HttpRequestException without an inner WebException has no status to classify,
                // so the host counts as unreachable.
                Log.Info($"Failed to HTTP ping {address}: {httpException.Message}");
                return false;
            }
            catch (HttpRequestException httpException) when (httpException.InnerException is WebException webException)
            {
                switch (webException.Status)
                {
                    case WebExceptionStatus.ConnectFailure:
                    case WebExceptionStatus.Timeout:
                        return false;
                    // These statuses arise after the server side was reached, so the host counts
                    // as up even though the request failed.
                    case WebExceptionStatus.ProtocolError:
                    case WebExceptionStatus.ServerProtocolViolation:
                    case WebExceptionStatus.ConnectionClosed:
                    case WebExceptionStatus.TrustFailure:
                    case WebExceptionStatus.SecureChannelFailure:
                    case WebExceptionStatus.ReceiveFailure:
                    case WebExceptionStatus.Success:
                        return true;
                    default:
                        Log.Info($"Failed to HTTP ping {address}: {webException.Status}: {httpException.Message}");
                        return false;
                }
            }
            catch (TaskCanceledException cancelledException)
            {
                // HttpClient reports its own timeout as a TaskCanceledException, so timeouts end
                // here as unreachable.
                Log.Info($"Failed to HTTP ping {address}: {cancelledException.Message}");
                return false;
            }
            catch (Exception exc) when (exc.IsNotFatal())
            {
                // Any other non-fatal exception, such as a UriFormatException for an invalid host,
                // is logged as a warning and counts as unreachable.
                Log.Warn($"Failed to HTTP ping {address}, Unexpected exception: {exc}");
                return false;
            }
        }
    }
}
