namespace CollectorService.Communication.AcsCommunication.AcsApi;

/// <summary>Factory class responsible for correctly creating the HTTP client handler (based on environment, proxy-settings, etc).</summary>
public interface IAcsApiHttpClientHandlerFactory
{
    /// <summary>
    ///     Gets the HttpClientHandler configured for the current environment:
    ///     Including gateway configuration and auto decompression configuration.
    /// </summary>
    public HttpClientHandler GetClientHandler();
}
