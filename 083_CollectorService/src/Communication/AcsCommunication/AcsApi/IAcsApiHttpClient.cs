using System.Net;

using CollectorService.Communication.AcsCommunication.AcsApi.Model;

namespace CollectorService.Communication.AcsCommunication.AcsApi;

/// <summary>Client wrapper for the HTTP requests to the ACS communication service server.</summary>
public interface IAcsApiHttpClient
{
    /// <summary>Sends the request to the ACS communication service server with the relevant specifications.</summary>
    /// <param name="address">The address of the server</param>
    /// <param name="port">The port used to connect to the server</param>
    /// <param name="path">The request path on the server</param>
    /// <param name="requestMethod">The request method (or HTTP verb)</param>
    /// <param name="ct">The activities allowed leeway before it must be cancelled.</param>
    /// <param name="httpContent">Content passed to the server for POST requests</param>
    /// <param name="timeoutInMilliseconds">The time, in milliseconds, to wait for an answer from the server before timeout</param>
    /// <returns>The response from the service server</returns>
    public Task<string> SendRequestAsync(IPAddress address,
                                         int port,
                                         string path,
                                         RequestMethod requestMethod,
                                         CancellationToken ct,
                                         HttpContent? httpContent = null,
                                         int? timeoutInMilliseconds = null);

    /// <summary>
    ///     Specialized method for Get requests that are slow due to a last modified check by the ACS server.
    ///     Long polling or similar is used if it is not for getting events, which is a streaming endpoint, but just uses the normal long polling construct.
    /// </summary>
    /// <param name="address">The address of the server</param>
    /// <param name="port">The port used to connect to the server</param>
    /// <param name="path">The request path on the server</param>
    /// <param name="ct">The activities allowed leeway before it must be cancelled.</param>
    /// <returns>The response from the service server</returns>
    public Task<string> LongPollingGetAsync(
        IPAddress address,
        int port,
        string path,
        CancellationToken ct);
}
