/*
 * Exposes a single read-only host name for web browser endpoints.
 */
namespace Client.Common.WebProxy
{
    public interface IWebBrowserEndpointHostNameProvider
    {
        string HostName { get; }
    }
}
