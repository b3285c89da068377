/*
 * Requests the update feed over HTTP for a given installed version and returns the response body.
 * It returns an empty string when the request fails or the status is not successful, and the
 * caller then treats that as an unreadable response.
 */
using System;
using System.Globalization;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Logging;

namespace Client.Configuration.ConnectedServices.PribeVoUpdate.Private
{
    internal class SystemUpdateWebClient : ISystemUpdateWebClient, IDisposable
    {
        private readonly HttpClient httpClient;
        /// <summary>
        /// The same version text fills both {0} placeholders in the query.
        /// </summary>
        private readonly string updateCheckUriFormat = "https://updates.example/core/ci/sa/version/quick_version.php?v=1&methodname=prodversion&product=acs&current={0}&installed={0}";
        
        public SystemUpdateWebClient()
        {
            httpClient = new HttpClient();
        }

        public async Task<string> GetNewProductVersionXmlStringAsync(string installedVersionText, CancellationToken ct)
        {
            // Only HttpRequestException is caught; cancellation through ct and a malformed request
            // URI propagate to the caller.
            try
            {
                var requestUri = CreateGetProductVersionRequestUri(installedVersionText);

                var responseMessage = await httpClient.GetAsync(requestUri, ct);
                if (responseMessage.IsSuccessStatusCode)
                {
                    return await responseMessage.Content.ReadAsStringAsync();
                }
            }
            catch (HttpRequestException ex)
            {
                Log.Warn("Failed to check for update: {0}", ex);
            }

            return string.Empty;
        }

        private Uri CreateGetProductVersionRequestUri(string installedVersion)
        {
            var uriString = string.Format(CultureInfo.InvariantCulture, updateCheckUriFormat, installedVersion);
            return new Uri(uriString);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases the HttpClient created in the constructor.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Cleanup managed resources.
                httpClient?.Dispose();
            }
        }
    }
}
