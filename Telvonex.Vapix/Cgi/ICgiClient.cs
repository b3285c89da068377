using System.Collections.Specialized;
using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.Vapix.Cgi
{
    /// <summary>
    /// Sends a CGI GET request to a device and returns the response body.
    /// </summary>
    public interface ICgiClient
    {
        Task<string> GetStringAsync(VapixDevice device, string cgiPath, NameValueCollection cgiParameters, CancellationToken ct);
    }
}
