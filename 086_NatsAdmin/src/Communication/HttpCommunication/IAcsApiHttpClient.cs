/*
 * Contract for HTTP calls to the ACS API at a given IP address and port, returning a string.
 * SendRequestAsync takes an optional body and timeout in milliseconds; a separate method does
 * long-polling GETs.
 */
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using NatsAdmin.Communication.HttpCommunication.Model;

namespace NatsAdmin.Communication.HttpCommunication;

public interface IAcsApiHttpClient
{
    Task<string> SendRequestAsync(IPAddress address, int port, string path, RequestMethod requestMethod, CancellationToken ct,
        HttpContent? httpContent = null, int? timeoutInMilliseconds = null);

    Task<string> LongPollingGetAsync(IPAddress address, int port, string path, CancellationToken ct);
}
