/*
 * Disposable contract that asynchronously returns a product version XML string from installed
 * version text.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Client.Configuration.ConnectedServices.PribeVoUpdate
{
    public interface ISystemUpdateWebClient : IDisposable
    {
        Task<string> GetNewProductVersionXmlStringAsync(string installedVersionText, CancellationToken ct);
    }
}
