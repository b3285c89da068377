/*
 * Declares POST, GET and long-polling GET calls returning strings, plus building StringContent
 * from an object.
 */
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Lpr.Plugin.Connections
{
    public interface IHttpClientFactory
    {
        Task<string> PostAsync(string url, HttpContent httpContent, CancellationToken ct);
        Task<string> LongPollingGetAsync(string url, CancellationToken ct);
        Task<string> GetAsync(string url, CancellationToken ct);
        StringContent GetStringContentData<T>(T obj);
    }
}
