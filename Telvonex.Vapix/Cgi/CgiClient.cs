using System;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.DependencyInjection;

namespace Telvonex.Vapix.Cgi
{
    /// <summary>
    /// CGI requests over HttpWebRequest, authenticated with the device's scheme (Basic or Digest).
    /// 401 becomes InvalidCredentialsException; a Digest device that offers no Digest becomes
    /// DigestNotSupportedException; any other failure becomes VapixException.
    /// </summary>
    [SingleInstance]
    public class CgiClient : ICgiClient
    {
        public async Task<string> GetStringAsync(VapixDevice device, string cgiPath, NameValueCollection cgiParameters, CancellationToken ct)
        {
            var uri = BuildUri(device, cgiPath, cgiParameters);
            var request = (HttpWebRequest)WebRequest.Create(uri);
            if (device.Credentials != null)
            {
                var cache = new CredentialCache();
                cache.Add(uri, device.SecurityMode == VapixSecurityMode.Digest ? "Digest" : "Basic", device.Credentials);
                request.Credentials = cache;
                request.PreAuthenticate = device.SecurityMode == VapixSecurityMode.Basic;
            }

            using (ct.Register(request.Abort))
            {
                try
                {
                    using (var response = (HttpWebResponse)await request.GetResponseAsync().ConfigureAwait(false))
                    using (var reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                    {
                        return await reader.ReadToEndAsync().ConfigureAwait(false);
                    }
                }
                catch (WebException e) when (e.Response is HttpWebResponse errorResponse && errorResponse.StatusCode == HttpStatusCode.Unauthorized)
                {
                    var schemes = errorResponse.Headers.GetValues("WWW-Authenticate") ?? new string[0];
                    if (device.SecurityMode == VapixSecurityMode.Digest && !schemes.Any(s => s.StartsWith("Digest", StringComparison.OrdinalIgnoreCase)))
                    {
                        throw new DigestNotSupportedException($"{device} does not support Digest", null);
                    }

                    throw new InvalidCredentialsException($"{device} refused the credentials", null);
                }
                catch (WebException e)
                {
                    ct.ThrowIfCancellationRequested();
                    throw new VapixException($"Request to {uri} failed: {e.Message}", e);
                }
            }
        }

        private static Uri BuildUri(VapixDevice device, string cgiPath, NameValueCollection cgiParameters)
        {
            var query = cgiParameters == null
                ? string.Empty
                : string.Join("&", cgiParameters.AllKeys.Select(k => Uri.EscapeDataString(k) + "=" + Uri.EscapeDataString(cgiParameters[k] ?? string.Empty)));
            var builder = new UriBuilder("http", device.Address, device.Port, "/" + cgiPath.TrimStart('/')) { Query = query };
            return builder.Uri;
        }
    }
}
