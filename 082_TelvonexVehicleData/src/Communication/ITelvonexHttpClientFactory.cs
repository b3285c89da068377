using Telvonex.Vehicle.Data.Communication.Model;

namespace Telvonex.Vehicle.Data.Communication;

/// <summary>
/// Telvonex Http Client Factory
/// </summary>
public interface ITelvonexHttpClientFactory
{
    /// <summary>
    /// Prepares the HTTP request with content as payload for that API
    /// </summary>
    /// <param name="endpointUrl"> request url</param>
    ///  <param name="httpContent">Http: content</param>
    ///  <param name="ct">Cancellation token</param>
    /// <returns>Response from API</returns>
    Task<string> PostAsync(string endpointUrl, HttpContent httpContent, CancellationToken ct);

    /// <summary>
    /// Prepares the HTTP GET request for that API
    /// </summary>
    /// <param name="endpointUrl">request url</param>
    ///  <param name="ct">Cancellation token</param>
    /// <returns>Response from long polling API</returns>
    Task<string> LongPollingGetAsync(string endpointUrl, CancellationToken ct);

    /// <summary>
    /// Prepares the HTTP GET request for that API
    /// </summary>
    /// <param name="endpointUrl">request url</param>
    ///  <param name="ct">Cancellation token</param>
    /// <returns>Response from API</returns>
    Task<string> GetAsync(string endpointUrl, CancellationToken ct);

    /// <summary>
    /// Sends as http request to proxy the request to a device
    /// </summary>
    /// <param name="urlPath">The url path for the proxy request endpoint</param>
    /// <param name="requestMethod">The request method either get or post, look at the enum for allowed methods</param>
    /// <param name="deviceId">The device id of a device, which has acap installed</param>
    /// <param name="ct">Cancellation token</param>
    /// <param name="content">The content</param>
    /// <returns>The response of the proxy request</returns>
    Task<string> SendProxyRequestAsync(string urlPath, RequestMethod requestMethod, string deviceId,
        CancellationToken ct, HttpContent content = null);

    /// <summary>
    /// Creates a string content and serializes the object to json.
    /// </summary>
    /// <param name="obj">The object to serialize to json.</param>
    /// <typeparam name="T">The type of the object</typeparam>
    StringContent GetStringContentData<T>(T obj);
}
